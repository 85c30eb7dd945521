/*
 * Handles a create-authenticator command during token enrollment. It checks the command, reads the
 * current enroll parameters and hooks an auth helper to the crypto service's auth-required event.
 * With that hook in place, it has the crypto service build an authenticator for the wizard's
 * physical token using the token's default provider. The Base64 authenticator, provider name and
 * applets go into the result. The raw bytes, provider and stored credentials are written back into
 * the shared wizard context. Any failure is rethrown wrapped in a localized error.
 */
using System;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common.Tracing;
using PostSharp.Aspects;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    public class CreateAuthenticatorHandler : ITokenCommandHandler
    {
        #region Properties

        private readonly Type _supportedCommandType;

        public Type SupportedCommandType
        {
            [Trace(TraceSeverity.Debug)]
            get { return _supportedCommandType; }
        }

        protected TokenWizardContext WizardContext;

        #endregion

        #region Constructors

        [Trace(TraceSeverity.Debug)]
        public CreateAuthenticatorHandler(TokenWizardContext wizardContext)
        {
            // The handler always reports this one command type through SupportedCommandType.
            _supportedCommandType = typeof(CreateAuthenticatorCommand);
            WizardContext = wizardContext;
        }

        #endregion

        #region Public methods

        public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
        {
            // The is-check fails both for a null command and for a command of any other type.
            if (!(handlerContext.Command is CreateAuthenticatorCommand))
                throw new Exception("CreateAuthenticatorCommand is null");

            EnrollWizardAppletParams currentAppletParams = handlerContext.GetCurrentEnrollParams(WizardContext);

            if (currentAppletParams == null)
                throw new Exception(Messages.Common_AppletsNotFound);

            // The window handle must really be a Form, because GetTokenAuthHelper casts it to one;
            // a handle of another type fails before anything is subscribed.
            using (TokenAuthHelper tokenAuthHelper = GetTokenAuthHelper(handlerContext.TokenService, currentAppletParams, (System.Windows.Forms.IWin32Window)handlerContext.WindowHandle))
            {
                // Subscribing before CreateAuthenticator lets PIN prompts raised during creation
                // reach the helper; the finally detaches it again so the disposed helper is not
                // left on the crypto service.
                handlerContext.CryptoService.OnAuthRequired += tokenAuthHelper.OnAuthHandler;
                try
                {
                    CreateAuthenticatorCommandResult result = new CreateAuthenticatorCommandResult();

                    IPhysicalToken token = WizardContext.GetPhysicalToken(handlerContext.TokenService);
                    Token wizardToken = new Token(token, WizardContext.TokenModels);

                    string providerName = GetDefaultProviderName(token, handlerContext.TokenService, handlerContext.CryptoService);
                    byte[] authenticator = handlerContext.CryptoService.CreateAuthenticator(token, providerName);

                    result.Authenticator = Convert.ToBase64String(authenticator);
                    result.AuthenticatorProvider = providerName;
                    result.Applets = wizardToken.Applets;

                    // The wizard context keeps the raw bytes, while the result carries only the
                    // Base64 text.
                    WizardContext.Token.Authenticator = authenticator;
                    WizardContext.Token.AuthenticatorProvider = providerName;
                    // сохранение ПИН-кодов после создания аутентификатора
                    WizardContext.UserCredentials = tokenAuthHelper.GetStoredCredentials(token.TokenId);

                    return result;
                }
                catch (Exception exception)
                {
                    // Every failure, including the missing default provider error, becomes this
                    // localized exception with the original kept as the inner exception.
                    throw new Exception(Messages.CreateAuthenticatorHandler_CreateAuthentificatorError, exception);
                }
                finally
                {
                    handlerContext.CryptoService.OnAuthRequired -= tokenAuthHelper.OnAuthHandler;
                }
            }
        }

        /// <summary>
        /// The usage callback ignores its token and applet ids and always returns the usage from
        /// the current enroll parameters.
        /// </summary>
        protected virtual TokenAuthHelper GetTokenAuthHelper(ITokenService tokenService, EnrollAppletParams enrollAppletParams, System.Windows.Forms.IWin32Window window)
        {
            var tokenCredentials = WizardContext.GetTokenCredentials();
            return new TokenAuthHelper(
                (System.Windows.Forms.Form)window, 
                tokenService, 
                enrollAppletParams.Label, 
                tokenCredentials, 
                true 
            )
            {
                AuthType = enrollAppletParams.AuthType,
                GetAppletUsage = (tokenId, appletId) =>
                {
                    return enrollAppletParams.Usage;
                }
            };
        }

        protected virtual string GetDefaultProviderName(IPhysicalToken token, ITokenService tokenService, ICryptoService cryptoService)
        {
            // A token without a default provider yields null here, which fails the same blank-name
            // check as an empty or whitespace name.
            string result = token.DefaultNortaViovider?.Name;

            if (String.IsNullOrWhiteSpace(result))
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND);

            return result;
        }

        #endregion
    }
}
