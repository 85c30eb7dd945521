/*
 * Gathers the token wizard's enrollment settings into a result for the enroll-context command. The
 * current enroll params come from the handler context for this wizard and are copied onto the
 * token and the current applet. For a change wizard, the revoked token's id, reason, comment and
 * restore flag are also added. Exceptions are not caught here, so they reach the caller.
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

    public class GetEnrollContextHandler : ITokenCommandHandler
	{
		protected TokenWizardContext WizardContext;

		private readonly Type _supportedCommandType;
		private readonly log4net.ILog _logger;

		[Trace]
		public GetEnrollContextHandler(TokenWizardContext wizardContext)
		{
			_supportedCommandType = typeof(GetEnrollContextCommand);
			_logger = log4net.LogManager.GetLogger(typeof(GetEnrollContextCommand).Name);
			WizardContext = wizardContext;
		}

		/// <summary>
		/// 	Метод, внутри которого происходить выполнение команды
		/// </summary>
		/// <param name="handlerContext"> 
		/// 	Содержит в себе объект для доступа к репозиторию, корень репозитория 
		/// 	и обращение к методам криптографии
		/// </param>
		/// <returns> Возвращает результат операции над токеном </returns>
		[Trace]
		public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
		{
			var returnValue = new GetEnrollContextCommandResult();
			var currentEnrollParams = handlerContext.GetCurrentEnrollParams(WizardContext);

			_logger.DebugFormat("TokenId='{0}', TokenLifetime='{1}', Label='{2}'",
				WizardContext.Token.Id, WizardContext.TokenLifetime, currentEnrollParams.Label);

			returnValue.Token = WizardContext.Token;
			// The wizard's lifetime is set on the token that the result carries.
			returnValue.Token.Lifetime = WizardContext.TokenLifetime;

			Applet currentApplet = WizardContext.GetCurrentApplet(currentEnrollParams);

            // A null or empty label keeps the applet's existing label, while usage and admin PIN
            // below are always overwritten from the params.
            if (!String.IsNullOrEmpty(currentEnrollParams.Label))
            {
                currentApplet.Label = currentEnrollParams.Label;
            }

            currentApplet.Usage = currentEnrollParams.Usage;
            currentApplet.AdminPIN = currentEnrollParams.AdminPIN;

			returnValue.AuthFactorType = currentEnrollParams.AuthType;

			// Revoke fields are filled only for a change wizard and keep their defaults for other
			// types. RevokedToken is read only in this branch.
			if (WizardContext.TokenWizardType == TokenWizardType.Change)
			{
				_logger.DebugFormat("Change token parameters: RevokeTokenId='{0}', RevokeReson='{1}', RevokeComment='{2}'",
					WizardContext.RevokedToken.Id, 
					WizardContext.RevokeReason,
					WizardContext.RevokeComment);

				returnValue.RevokedTokenId = WizardContext.RevokedToken.Id;
				returnValue.RevokeReason = WizardContext.RevokeReason;
				returnValue.RevokeComment = WizardContext.RevokeComment;
				returnValue.RevokeWithRestore = WizardContext.RevokeWithRestore;
			}

			return returnValue;
		}

		public Type SupportedCommandType
		{
			[Trace]
			get { return _supportedCommandType; }
		}
	}
}
