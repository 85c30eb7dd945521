/*
 * Carries out a reset-PIN command for a token applet: Execute reads the current enroll parameters
 * from the handler context, ResetUserPin picks an unlock method, and the chosen helper opens a
 * session on the token service. ResetUserPin stores the context's token service in the
 * TokenService field, and the helpers and GetResponse read it from there, so they must run only
 * after that assignment. The helpers rethrow their failures as exceptions that wrap the cause, and
 * Execute turns any exception into an ErrorCommandResult, so callers get a result object rather
 * than an exception.
 */
using System;

using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;

using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using ExceptionHelper = SYRERIX.Common.UI.ExceptionHelper;

using log4net;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    /// <summary>
    /// Handles command objects of type <see cref="ResetPinCommand"/>
    /// </summary>
    public class ResetPinHandler : ITokenCommandHandler
    {
        /// <summary>
        /// Set once in the constructor to typeof(ResetPinCommand) and exposed through
        /// SupportedCommandType.
        /// </summary>
        private readonly Type _supportedCommandType;
        private readonly ILog _logger;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="wizardContext"></param>
        [Trace]
        public ResetPinHandler(TokenWizardContext wizardContext)
        {
            _supportedCommandType = typeof (ResetPinCommand);
            // The logger is named with the class's short name, not its namespace-qualified name.
            _logger = LogManager.GetLogger(typeof (ResetPinHandler).Name);
            WizardContext = wizardContext;
        }

        /// <summary>
        /// Context of token enroll wizard
        /// </summary>
        protected TokenWizardContext WizardContext;

        /// <summary>
        /// TokenService instance
        /// </summary>
        protected ITokenService TokenService;

        /// <summary>
        /// Executes command for token
        /// </summary>
        /// <param name="handlerContext">Context params for execution</param>
        /// <returns>Result of command execution</returns>
        [Trace]
        public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
        {
            // The as cast gives null for any other command type; the value is only used as the
            // Command of an error result, since the reset itself works from the enroll parameters.
            var resetPinCommand = handlerContext.Command as ResetPinCommand;
            try
            {
                var enrollAppletParams = handlerContext.GetCurrentEnrollParams(WizardContext);
                ResetUserPin(handlerContext.TokenService, enrollAppletParams);
                // A success result is returned even when ResetUserPIN is false and nothing on the
                // token changed.
                return new ResetPinCommandResult();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // Every exception ends here, including the wrapped ones from the helpers; the
                // message text comes from the exception helper and the original command goes with
                // it.
                return new ErrorCommandResult
                           {
                               Command = resetPinCommand,
                               ErrorInfo = ExceptionHelper.GetExceptionMessage(ex)
                           };
            }
        }

        /// <summary>
        /// Type of commad, supported by the handler
        /// </summary>
        public Type SupportedCommandType
        {
            [Trace]
            get { return _supportedCommandType; }
        }

        /// <summary>
        /// Resets User PIN in token
        /// </summary>
        [Trace]
        private void ResetUserPin(ITokenService tokenService, EnrollWizardAppletParams enrollAppletParams)
        {
            // Must come first, because the helpers and GetResponse use this field rather than a
            // parameter.
            TokenService = tokenService;
            if (enrollAppletParams == null)
                throw new Exception(Messages.Common_AppletsNotFound);
            if (enrollAppletParams.ResetUserPIN)
            {
                _logger.Debug("Reset User PIN mode.");
                // Only SoPIN and PUK are handled; any other method value leaves the PIN untouched
                // and raises no error.
                switch (enrollAppletParams.UserPinUnlockMethod)
                {
                    case UserPinUnlockMethod.SoPIN:
                        ResetUserPinWithAdminPin(enrollAppletParams);
                        break;
                    case UserPinUnlockMethod.PUK:
                        UnblockUserPinWithPukCode(enrollAppletParams);
                        break;
                }
            }
        }

        /// <summary>
        /// Unblocks User PIN with PUK code
        /// </summary>
        [Trace]
        private void UnblockUserPinWithPukCode(EnrollWizardAppletParams enrollAppletParams)
        {
            try
            {
                Applet applet = WizardContext.GetCurrentApplet(enrollAppletParams);
                if (applet == null)
                    throw new Exception(Messages.Common_AppletNotFound);
                // PUK sessions need the ITokenService2 interface; a plain ITokenService leads to
                // NotSupportedException, which the catch below wraps like any other failure.
                if (!(TokenService is ITokenService2))
                    throw new NotSupportedException(Messages.Common_PukIsNotSupported);

                using (var session = ((ITokenService2)TokenService).OpenSession(WizardContext.Token.GlobalId, applet.GlobalId, TokenAuthType.PUK, enrollAppletParams.PukCode))
                {
                }
            }
            catch (Exception ex)
            {
                // Uses the same message as the admin PIN path and keeps the original cause as the
                // inner exception.
                throw new Exception(Messages.ClientEnrollManager_OpenAdminSessionCR_Error, ex);
            }
        }

        /// <summary>
        /// Resets User PIN with Admin PIN
        /// </summary>
        [Trace]
        private void ResetUserPinWithAdminPin(EnrollWizardAppletParams enrollAppletParams)
        {
            var appletCopy = enrollAppletParams;
            // This check sits before the try, so a missing admin PIN surfaces as a bare
            // ArgumentException and is not wrapped.
            if (string.IsNullOrEmpty(appletCopy.CurrentAdminPIN))
            {
                throw new ArgumentException(Messages.ClientEnrollManager_NoAdminPIN);
            }

            try
            {
                Applet applet = WizardContext.GetCurrentApplet(appletCopy);
                if (applet == null)
                    throw new Exception(Messages.Common_AppletNotFound);

                try
                {
                    // Challenge-response is tried first: the service hands its challenge to the
                    // lambda, which computes the answer from the admin PIN through GetResponse.
                    using (var session = TokenService.OpenAdminSessionCR(WizardContext.Token.GlobalId, applet.GlobalId, challenge => GetResponse(challenge, appletCopy)))
                    {
                        TokenService.ChangeUserPin(session, appletCopy.UserPIN);
                    }
                }
                catch (CAPIAdapterException exception)
                {
                    // Only the error saying the applet lacks challenge-response support triggers a
                    // retry with a plain admin PIN session; other adapter errors are rethrown
                    // unchanged and then wrapped by the outer catch.
                    if (exception.ID == CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR)
                    {
                        // попробуем пройти с обычным Admin PIN, так как апплет не поддерживает C-R
                        _logger.Debug("Applet doesn't support C-R, try to use ordinal adminPIN");
                        using (var adminSession = TokenService.OpenAdminSession(WizardContext.Token.GlobalId, applet.GlobalId, appletCopy.CurrentAdminPIN))
                        {
                            TokenService.ChangeUserPin(adminSession, appletCopy.UserPIN);
                        }
                        return;
                    }
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Wraps failures from the applet lookup, the session and the PIN change under one
                // message, keeping the cause as the inner exception.
                throw new Exception(Messages.ClientEnrollManager_OpenAdminSessionCR_Error, ex);
            }
        }

        /// <summary>
        /// Gets response for challenge with typed Admin PIN
        /// </summary>
        [Trace]
        private string GetResponse(string challenge, EnrollWizardAppletParams enrollAppletParams)
        {
            if (enrollAppletParams == null)
                throw new Exception(Messages.Common_AppletsNotFound);
            var applet = WizardContext.GetCurrentApplet(enrollAppletParams);
            // The applet is looked up again from the parameters; its GlobalId, the challenge and
            // the current admin PIN all go to the service to produce the response.
            return TokenService.GenerateResponse(challenge, enrollAppletParams.CurrentAdminPIN, applet.GlobalId);
        }
    }
}
