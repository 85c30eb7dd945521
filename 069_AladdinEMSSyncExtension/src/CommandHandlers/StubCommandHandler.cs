/*
 * Answers a StubReadTokenCommand with a StubReadTokenCommandResult that echoes the command's
 * connector, token and profile identifiers and does no other work. If building that result throws,
 * the exception message is returned in an ErrorReadTokenCommandResult built from the same command.
 */
using System;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    /// <summary>
    /// Обработчик команды StubReadTokenCommand
    /// </summary>
    public class StubCommandHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Set once to StubReadTokenCommand in the constructor and returned unchanged by
        /// SupportedCommandType.
        /// </summary>
        private readonly Type m_SupportedCommandType;

        [Trace()]
        public StubCommandHandler()
        {
            m_SupportedCommandType = typeof(StubReadTokenCommand);
        }

        [Trace()]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            StubReadTokenCommand command = context.Command as StubReadTokenCommand;

            try
            {
                return new StubReadTokenCommandResult
                {
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    ProfileId = command.ProfileId,
                };
            }
            catch (Exception ex)
            {
                // Built from the same command, this result copies the connector and token
                // identifiers but not ProfileId.
                return new ErrorReadTokenCommandResult
                {
                    Command = command,
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    ErrorInfo = ex.Message,
                };
            }
        }

        [Trace()]
        public Type SupportedCommandType
        {
            get
            {
                return m_SupportedCommandType;
            }
        }
    }
}
