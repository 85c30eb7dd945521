/*
 * Enrolls fingerprints onto a token's applet as one step of a token wizard, and returns the
 * token's refreshed applets or an error result. Execute picks the current enrollment parameters,
 * finds the physical token and the applet whose id matches them, and passes PINs and factory
 * callbacks to TokenEnrollHelper. The helper calls back into this class to build the
 * authentication helper and the biometric form factory, and to open an admin session by
 * challenge-response with a plain admin PIN as fallback. WizardContext is shared state: it
 * supplies the token and models, and it receives the enrolled user credentials.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Actions.Dialogs;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.CryptoCore.UI;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    /// <summary>
    /// Holds the token service from the last Execute call, so an instance serves one command at a
    /// time.
    /// </summary>
    public class EnrollFingerPrintsHandler : ITokenCommandHandler
    {
        private readonly Type _supportedCommandType = typeof(EnrollFingerPrintsCommand);
        /// <summary>
        /// The logger is named after the command type, not the handler, so its output appears under
        /// the command's name.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(EnrollFingerPrintsCommand).Name);

        [Trace]
        public EnrollFingerPrintsHandler(TokenWizardContext wizardContext)
        {
            WizardContext = wizardContext;
        }

        protected TokenWizardContext WizardContext;
        private ITokenService _tokenService;

        [Trace]
        public virtual TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
        {
            // Stored in a field because the reconnection helper further down takes the service
            // from here.
            _tokenService = handlerContext.TokenService;

            // This check is outside the try block, so a missing parameter set throws to the caller
            // instead of becoming an ErrorCommandResult.
            var enrollAppletParams = handlerContext.GetCurrentEnrollParams(WizardContext);
            if (enrollAppletParams == null)
                throw new Exception(Messages.Common_AppletsNotFound);

            // Если приложению достаточно одного отпечатка
            //
            if (!enrollAppletParams.RequireEnrollFingers)
            {
                // Returned early without touching the token, so the result's Applets are never
                // filled in on this path.
                return new EnrollFingerPrintsCommandResult();
            }

            // Declared outside the try so the catch block can attach it to the error result; if
            // the cast below fails it stays null.
            EnrollFingerPrintsCommand command = null;
            try
            {
                command = (EnrollFingerPrintsCommand)handlerContext.Command;
                _logger.Debug("EnrollFingerPrintsCommand detect");

                var physicalToken = this.WizardContext.GetPhysicalToken(handlerContext.TokenService);
                _logger.Debug("Find physical token");

                if (physicalToken == null)
                    throw new Exception(
                        Messages.EnrollFingerPrintsHandler_TokenToWriteFingerprintsNotFound);
                
                // A null and an empty applet array both lead to the same error.
                if ((physicalToken.Applets == null) || (physicalToken.Applets.Length == 0))
                    throw new Exception(Messages.EnrollFingerPrintsHandler_AppletNotFoundOnToken);

                // Ids are compared case-insensitively with the invariant culture, and the first
                // match wins if several applets share an id.
                var applet = physicalToken.Applets.FirstOrDefault(
                    a => string.Equals(a.AppletId, enrollAppletParams.AppletGlobalId, StringComparison.InvariantCultureIgnoreCase));

                if (applet == null)
                    throw new Exception(Messages.Common_AppletNotFound);

                _logger.Debug("Find first applet");

                var windowHandle = (IWin32Window)handlerContext.WindowHandle;
                // The admin PIN falls back to CurrentAdminPIN when AdminPIN is null, the same rule
                // as in OpenAdminTokenSession and GetResponse. The lambdas defer the auth helper,
                // the form factory and the admin session until the enroll helper asks for them.
                var tokenEnrollHelper = new TokenEnrollHelper(windowHandle, handlerContext.TokenService, applet)
                {

                    AdminPIN = enrollAppletParams.AdminPIN == null
                    ? enrollAppletParams.CurrentAdminPIN
                    : enrollAppletParams.AdminPIN,

                    UserPIN = enrollAppletParams.UserPIN,
                    CreateTokenAuthHelper = (service, form) => CreateTokenAuthHelper(service, enrollAppletParams, form),
                    GetBioFormFactory = (service, a) => GetBioFormFactory(service, a),
                    CreateAdminSession = () => OpenAdminTokenSession(handlerContext.TokenService, enrollAppletParams),
                };

                var result = tokenEnrollHelper.Enroll(
                    enrollAppletParams.AuthType,
                    WizardContext.Token.GlobalId);

                // Saved so that a later CreateTokenAuthHelper call can offer these credentials
                // again.
                WizardContext.UserCredentials = tokenEnrollHelper.UserCredentials;

                _logger.DebugFormat("IsFingerPrintWrite : {0}", tokenEnrollHelper.IsFingerPrintWrite);

                // After the wait form closes, the physical token is read again because the card
                // has been reconnected.
                if (command.NeedReconnection)
                {
                    using (var waitCardReconnectHelper = new WaitCardReconnectHelper(WizardContext, _tokenService,
                                                                                     windowHandle))
                    {
                        waitCardReconnectHelper.ShowWaitForm();

                    }
                    physicalToken = this.WizardContext.GetPhysicalToken(handlerContext.TokenService);
                }

                // The applets are rebuilt from the token as it is after enrollment, so the result
                // shows its current state.
                var token = new Token(physicalToken, WizardContext.TokenModels);
                result.Applets = token.Applets;
                _logger.DebugFormat("EnrollFingerPrintsCommandResult Applets : {0}", result.Applets != null ? result.Applets.Count.ToString() : "NULL");
                return result;
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including failures raised from the helper's
                // callbacks, is logged and returned with only its message.
                _logger.Error(ex);

                return new ErrorCommandResult
                {
                    Command = (EnrollCommandBase)command,
                    ErrorInfo = ex.Message
                };
            }
        }

        /// <summary>
        /// Reads the applet's FAR level, image quality and maximum finger count into the settings
        /// passed to the biometric form factory.
        /// </summary>
        protected virtual BioFormFactory GetBioFormFactory(ITokenService tokenService, ITokenApplet applet)
        {
            Helpers.CheckNull(applet, "applet");
            var settings = new FingerPrintsSettings
            {
                FarLevel = applet.FarLevel.Value,
                ImageQuality = applet.ImageQuality.Value,
                MaxFingers = applet.MaxFingers.Value
            };
            _logger.DebugFormat("Create GetBioFormFactory Settings:{0}", settings);

            return new BioFormFactory(tokenService, settings);
        }

        protected virtual TokenAuthHelper CreateTokenAuthHelper(ITokenService tokenService,
            EnrollWizardAppletParams enrollAppletParams, IWin32Window window)
        {
            // The single stored credential is wrapped in a one-element array, or passed as null
            // when none has been saved yet.
            TokenCredentials[] userCredentials =
                WizardContext.UserCredentials == null
                    ? null
                    : new[] { WizardContext.UserCredentials };
            // The window must be a Form for this cast to succeed. GetAppletUsage ignores both ids
            // and always returns the usage from the enrollment parameters.
            var tokenAuthHelper = new TokenAuthHelper((Form)window, tokenService,
                                                          enrollAppletParams.Label,
                                                          userCredentials,
                                                          true)
            {
                GetAppletUsage = (tokenId, appletId) => enrollAppletParams.Usage
            };
            _logger.DebugFormat("CreateTokenAuthHelper Token Label: {0}", enrollAppletParams.Label ?? "NULL");
            return tokenAuthHelper;
        }

        /// <summary>
        /// Tries a challenge-response admin login first, then a plain admin PIN only if the applet
        /// reports that it lacks challenge-response.
        /// </summary>
        private ITokenSession OpenAdminTokenSession(ITokenService tokenService, EnrollAppletParams enrollAppletParams)
        {
            // получаем выбранное приложение,
            // для которого задаются присвоенные политики, профиль и операторы
            //
            var applet = WizardContext.GetCurrentApplet(enrollAppletParams);
            if (applet == null)
                throw new Exception(Messages.Common_AppletNotFound);

            try
            {
                // The service calls GetResponse with each challenge it issues during the login.
                return tokenService.OpenAdminSessionCR(WizardContext.Token.GlobalId, applet.GlobalId,
                                                       s => GetResponse(tokenService, s, enrollAppletParams));
            }
            catch (CAPIAdapterException e)
            {
                if (e.ID == CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR)
                {
                    _logger.Debug("Applet doesn't support C-R, try to use ordinal adminPIN");
                    return tokenService.OpenAdminSession(WizardContext.Token.GlobalId, applet.GlobalId,
                                                         enrollAppletParams.AdminPIN == null
                                                         ? enrollAppletParams.CurrentAdminPIN
                                                         : enrollAppletParams.AdminPIN);
                }

                // Any other adapter error is rethrown with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Looks up the current applet again on every call and builds the response from the
        /// challenge, the admin PIN (or CurrentAdminPIN when it is null) and that applet's id.
        /// </summary>
        [Trace]
        private string GetResponse(ITokenService tokenService, string challenge, EnrollAppletParams enrollAppletParams)
        {
            // выбираем приложение
            //
            var applet = WizardContext.GetCurrentApplet(enrollAppletParams);
            if (applet == null)
                throw new Exception(Messages.Common_AppletNotFound);

            // формирум ответ на запрос
            //
            return tokenService.GenerateResponse(challenge,
                                                 enrollAppletParams.AdminPIN == null
                                                     ? enrollAppletParams.CurrentAdminPIN
                                                     : enrollAppletParams.AdminPIN,
                                                 applet.GlobalId);
        }

        #region ITokenCommandHandler Members

        /// <summary>
        /// Reports EnrollFingerPrintsCommand as the handled type, which matches the cast that
        /// Execute applies to handlerContext.Command.
        /// </summary>
        [Trace]
        public Type SupportedCommandType
        {
            get
            {
                return _supportedCommandType;
            }
        }

        #endregion
    }
}
