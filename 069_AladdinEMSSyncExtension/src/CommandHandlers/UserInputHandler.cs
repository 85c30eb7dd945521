/*
 * Handles a request for field values: the title and fields of a UserInputCommand go to the
 * context's collector, and the fields it returns come back in a UserInputCommandResult. That
 * result carries the command's connector, token and token-object identifiers. A null field set
 * from the collector becomes a cancelled result. An exception raised while collecting or building
 * the result is logged and turned into an ErrorSyncCommandResult holding the exception message.
 */
using System;
using System.Linq;
using log4net;
using SYRERIX.Common.Tracing;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    /// <summary>
    /// Команда для запроса ввода значений полей
    /// </summary>
    [Trace]
    public class UserInputHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserInputHandler));

        private readonly Type _supportedCommandType;

        /// <summary>
        /// Конструктор
        /// </summary>
        public UserInputHandler()
        {
            // Fixed once at construction; SupportedCommandType exposes it.
            _supportedCommandType = typeof(UserInputCommand);
        }

        /// <summary>
        /// Выполняет команду и возвращает полученный результат
        /// </summary>
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            // проверяем команду
            var userInputCommand = context.Command as UserInputCommand;
            // The as-cast above yields null when the command is of another type, and that null is
            // what this check sees.
            Helpers.CheckNull(userInputCommand, "userInputCommand");
            Helpers.CheckNull(context, "ITokenCommandHandlerContext");
            Helpers.CheckNull(context.Collector, "ICollectFields");
            Logger.DebugFormat("UserInputHandler command: '{0}'", context.Command);

            try
            {
                // A null return is read below as cancellation (Cancelled true, Fields null);
                // otherwise the fields are copied into an array.
                var fields = context.Collector.RecieveFields(userInputCommand.Title, userInputCommand.Fields);

                // всё проверяем и создаём результат
                var result = new UserInputCommandResult
                {
                    Fields = fields == null ? null : fields.ToArray(),
                    ConnectorId = userInputCommand.ConnectorId,
                    TokenId = userInputCommand.TokenId,
                    TokenObjectInternalId = userInputCommand.TokenObjectInternalId,
                    Cancelled = fields == null
                };
                Logger.DebugFormat("UserInputHandler command result: '{0}'", result);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("Error at UserInputHandler", ex);

                // Besides the identifiers, the error result keeps the original command itself.
                return new ErrorSyncCommandResult
                {
                    Command = userInputCommand,
                    ConnectorId = userInputCommand.ConnectorId,
                    TokenId = userInputCommand.TokenId,
                    TokenObjectInternalId = userInputCommand.TokenObjectInternalId,
                    ErrorInfo = ex.Message
                };
            }
        }

        /// <summary>
        /// Returns UserInputCommand, the same type Execute casts the incoming command to.
        /// </summary>
        public Type SupportedCommandType
        {
            get { return _supportedCommandType; }
        }
    }
}
