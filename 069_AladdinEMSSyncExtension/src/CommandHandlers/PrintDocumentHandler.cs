using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    // Written for this build: the handler that HandlersRegistrar registers and no file held, in the
    // form of the enroll print handler (056 PrintEnrollDocumentHandler).

    /// <summary>
    /// обработчик команды "Печать документов"
    /// </summary>
    public class PrintDocumentHandler : ITokenCommandHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PrintDocumentHandler));
        private readonly IPrintingHelper m_PrintingHelper;

        [Trace]
        public PrintDocumentHandler(IPrintingHelper printingHelper)
        {
            m_PrintingHelper = printingHelper;
        }

        public Type SupportedCommandType
        {
            get { return typeof(PrintDocumentCommand); }
        }

        /// <summary>
        /// Prints each document of the command through the printing helper; without a helper or
        /// documents nothing is printed. A failure gives an error result with the message.
        /// </summary>
        [Trace]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            Helpers.CheckNull(context, "context");
            var command = context.Command as PrintDocumentCommand;
            Helpers.CheckNull(command, "printDocumentCommand");
            try
            {
                if (command.Documents != null && m_PrintingHelper != null)
                {
                    foreach (var document in command.Documents)
                        m_PrintingHelper.PrintDocumentWithErrorHandling(document, context.WindowHandle as IWin32Window, false);
                }
                return new PrintDocumentCommandResult
                {
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    TokenObjectInternalId = command.TokenObjectInternalId
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new ErrorSyncCommandResult
                {
                    Command = command,
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    TokenObjectInternalId = command.TokenObjectInternalId,
                    ErrorInfo = SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(ex)
                };
            }
        }
    }
}
