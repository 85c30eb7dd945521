/*
 * Handles the format command for a token wizard by asking the handler context's crypto service to
 * clear the content of the wizard's physical token. Failures are never thrown to the caller: any
 * exception is logged and turned into an error result that carries the command and the exception
 * message.
 */
using System;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
	using SYRERIX.Common.Tracing;
    using PostSharp.Aspects;

    public class FormatTokenHandler : ITokenCommandHandler
	{
		private readonly Type _supportedCommandType;
		private readonly log4net.ILog _logger;

		protected TokenWizardContext WizardContext;

		[Trace]
		public FormatTokenHandler(TokenWizardContext wizardContext)
		{
			_supportedCommandType = typeof(FormatTokenCommand);
			_logger = log4net.LogManager.GetLogger(typeof(FormatTokenCommand).Name);
			WizardContext = wizardContext;
		}

		[Trace]
		public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
		{
			// Declared outside the try so the error result can carry it; it stays null if the cast
			// below fails.
			FormatTokenCommand command = null;
			try
			{
				_logger.DebugFormat("PhysicalToken.TokenId='{0}'",
					WizardContext.PhysicalToken != null ? WizardContext.PhysicalToken.TokenId : null);

				command = (FormatTokenCommand)handlerContext.Command;
				handlerContext.CryptoService.ClearTokenContent(WizardContext.PhysicalToken);

				return new FormatTokenCommandResult();
			}
			catch (Exception error)
			{
				_logger.Error(error);
				return new ErrorCommandResult
				{
					Command = command,
					ErrorInfo = error.Message
				};
			}
		}

		public Type SupportedCommandType
		{
			[Trace]
			get { return _supportedCommandType; }
		}
	}
}
