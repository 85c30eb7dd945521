/*
 * Runs a print-enroll-document command for the token wizard. It checks the command type, sends
 * each attached document to the printing helper with the caller's window as owner, and returns a
 * success result. Any exception while printing becomes an error result instead of being thrown.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using log4net;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    //--------------------------------------------------------------------------
    // Обработчик, который умеет печатать документы
    //--------------------------------------------------------------------------
	public class PrintEnrollDocumentHandler : ITokenCommandHandler
	{
		/// <summary>
		/// The logger is named after the command type, not this handler class.
		/// </summary>
		private static readonly ILog Logger = 
            LogManager.GetLogger(typeof(PrintEnrollDocumentCommand).Name);
	    private static readonly Type PrintEnrollDocumentCommandType = 
            typeof(PrintEnrollDocumentCommand);
		private readonly TokenWizardContext m_wizardContext;
		/// <summary>
		/// This may be null. Execute then prints nothing but still reports success.
		/// </summary>
		private readonly IPrintingHelper m_printingHelper;

        //----------------------------------------------------------------------
        // инициализация класса
        //----------------------------------------------------------------------
		[Trace]
		public PrintEnrollDocumentHandler(
            TokenWizardContext wizardContext, 
            IPrintingHelper printingHelper)
		{
			m_wizardContext = wizardContext;
			m_printingHelper = printingHelper;
		}

	    //----------------------------------------------------------------------
        // Тип, который поддерживает данный обработчик команд
        //----------------------------------------------------------------------
	    public Type SupportedCommandType
	    {
	        get { return PrintEnrollDocumentCommandType; }
	    }

        //----------------------------------------------------------------------
        // выполнение команды
        //----------------------------------------------------------------------
        [Trace]
		public TokenCommandResult Execute(ITokenCommandHandlerContext context)
		{
		    Helpers.CheckNull(context, "context");
			Logger.DebugFormat("PrintEnrollDocumentHandler command: '{0}'", 
                context.Command);
            
            // Any other command type gives null here. The ArgumentException below is thrown
            // outside the try, so it reaches the caller rather than becoming an
            // ErrorCommandResult.
            var command = context.Command as PrintEnrollDocumentCommand;
			if (command == null)
				throw new ArgumentException("Invalid command type");
			
			TokenCommandResult commandResult = null;
			try
			{
			    // A null or empty Documents array, or a missing helper, skips printing yet still
			    // yields a success result.
			    if ((command.Documents != null) && (command.Documents.Length != 0) &&
			        (m_printingHelper != null))
			    {
			        // Documents print in array order. An exception on one skips the rest, and a
			        // failed cast of WindowHandle is caught the same way.
			        foreach (var doc in command.Documents)
			            m_printingHelper.PrintDocumentWithErrorHandling(
                            doc, (IWin32Window)context.WindowHandle, false);
			    }
                commandResult = new PrintEnrollDocumentCommandResult();
			}
			catch (Exception e)
			{
				Logger.Error(e);
				// The error result keeps the failed command and a readable message, so the caller
				// gets a value instead of an exception.
				commandResult = new ErrorCommandResult
				{
					Command = command,
					ErrorInfo = ExceptionHelper.GetExceptionMessage(e)
				};
			}
		    return commandResult;
		}
	}
}
