/*
 * Handles a password-input command by asking the context's collector for a password and wrapping
 * the answer in a result that carries the command's connector, token and token object identifiers.
 * Execute takes the command and the collector from the handler context. If the collector is not an
 * ICollectPassword, or reading the password throws, the exception is logged and returned as an
 * ErrorSyncCommandResult instead of propagating. A null password marks the result as cancelled.
 */
using System;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.UserInput;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    /// <summary>
    /// Команда запроса пин-кода
    /// </summary>
    public class InputPasswordCommandHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Set to InputPasswordCommand in the constructor and exposed through SupportedCommandType.
        /// </summary>
        private readonly Type _supportedCommandType;

        private static readonly ILog Logger;

        [Trace()]
        public InputPasswordCommandHandler()
        {
            _supportedCommandType = typeof(InputPasswordCommand);
        }

        [Trace()]
        static InputPasswordCommandHandler()
        {
            Logger = LogManager.GetLogger(typeof (InputPasswordCommandHandler));
        }

        [Trace()]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            var command = context.Command as InputPasswordCommand;
            // Any exception thrown by these checks is raised outside the try block, so it is not
            // converted into an error result.
            command.CheckNull("inputPasswordCommand");
            context.CheckNull("ITokenCommandHandlerContext");
            context.Collector.CheckNull("ICollectFields");

		    Logger.DebugFormat("InputPasswordCommandHandler command: '{0}'", context.Command);

            try
            {
                ICollectPassword collector = context.Collector as ICollectPassword;

                if (collector == null)
			        throw new Exception("Collector does not implemented ICollectPassword");

                var commandResult = new InputPasswordCommandResult
                {
                    Result = collector.RecievePassword.Invoke(command.DialogSettings),
                };

                commandResult.ConnectorId = command.ConnectorId;
                commandResult.TokenId = command.TokenId;
                commandResult.TokenObjectInternalId = command.TokenObjectInternalId;
                // A null password from the collector marks the result as cancelled rather than as
                // an error.
                commandResult.Cancelled = commandResult.Result == null;


                Logger.DebugFormat("InputPasswordCommandHandler command result: '{0}'", commandResult);

                return commandResult;
            }
            catch (Exception ex)
            {
                Logger.Error("Error at InputPasswordCommandHandler", ex);

                // The error result copies the original command and its identifiers, and puts the
                // exception message in ErrorInfo.
                return new ErrorSyncCommandResult
                {
                    Command = command,
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    TokenObjectInternalId = command.TokenObjectInternalId,
                    ErrorInfo = ex.Message,
                };
            }
        }

        [Trace()]
        public Type SupportedCommandType
        {
            get
            {
                return _supportedCommandType;
            }
        }
    }
}
