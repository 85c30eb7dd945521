/*
 * Answers authentication requests raised by token and crypto services, either by replaying cached
 * credentials or by asking the user for a PIN or fingerprint and validating the input against the
 * requesting authenticator. RunWithAuth attaches OnAuthHandler to a service's OnAuthRequired event
 * only while a caller's action runs. Each OnAuthHandler call first builds a fresh TokenLockState,
 * and the private helpers that check locks, count attempts or build captions read it, so they may
 * run only inside that handler. Credentials are cached per token id in a dictionary, filled from
 * the constructor, OnCredentialsPresent and, when persistence is on, successful prompts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

using SYRERIX.Common;
using SYRERIX.Common.Tracing;

using _CAPIAdapterException = MelmeLin.Common.Exceptions.CAPIAdapterException;
using _Messages = MelmeLin.Common.UI.Localization.Messages;

using log4net;

using MelmeLin.CryptoCore;
using MelmeLin.CryptoCore.UI;

using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;


namespace MelmeLin.Common.UI
{
    public class TokenAuthHelper : IDisposable, ITokenAuthHelper
    {
        #region Private fields

        /// <summary>
        /// Shared by every instance and assigned in the static constructor, so it is ready before
        /// any instance constructor logs.
        /// </summary>
        static ILog Logger;

        private MelmeLin.Common.Tokens.ITokenService m_TokenService;
        private string m_TokenLabel;

        /// <summary>
        /// Owner of every dialog this class shows; ShowDialogSafely casts it to Form and uses it to
        /// decide whether the dialog must be marshalled to the UI thread.
        /// </summary>
        private Form m_ParentForm;

        /// <summary>
        /// Cached credentials keyed by token id; each entry holds per-applet and per-auth-type
        /// credentials that OnAuthHandler tries before prompting.
        /// </summary>
        private Dictionary<string, TokenCredentials> m_TokensCredentials;

        /// <summary>
        /// When true, credentials entered in a successful PIN or bio prompt are added to
        /// m_TokensCredentials so later requests for the same token and applet skip the prompt.
        /// </summary>
        private bool m_PersistCredentials;

        /// <summary>
        /// Rebuilt at the start of every OnAuthHandler call and read by CheckTokenForLocked, the
        /// attempt display and GetPinDialogCaption; it is null until the first request arrives.
        /// </summary>
        private TokenLockState m_TokenLockState;

        #endregion

        #region Public properties

        /// <summary>
        /// Пальцы разрешенные для аутентификации. NULL - разрешены любые пальцы
        /// </summary>
        public EFinger[] AllowedFingers { get; set; }
        /// <summary>
        /// AuthFactorType, который будет показан в BioAuthForm. AuthFactorType.Unknown - тип не указан и в BioAuthForm будет показан тип из authenticator'а.
        /// </summary>
        public AuthFactorType AuthType { get; set; }
        /// <summary>
        /// Builds the fingerprint form; the constructor creates one bound to the same token
        /// service.
        /// </summary>
        public BioFormFactory FormFactory { get; set; }

        /// <summary>
        /// Selects which lock flag CheckTokenForLocked treats as fatal; Full is the default.
        /// </summary>
        public TokenControlLockType ControlLockType { get; set; }

        /// <summary>
        /// When false, the fingerprint form is created but not shown, and its current Pin and
        /// MatchTemplates are used as they are.
        /// </summary>
        public bool MustShowDialog { get; set; }

        /// <summary>
        /// Optional caption source called with token id and applet id; a non-blank result takes
        /// priority over the token label in PIN dialogs.
        /// </summary>
        public Func<string, string, string> GetAppletUsage { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор класса <see cref="TokenAuthHelper"/>.
        /// </summary>
        /// <param name="parentForm">Родительская форма для форм аутентификации.</param>
        /// <param name="tokenService">Сервис работы с токенами.</param>
        /// <param name="tokenLabel">Метка токена, отображаемая в заголовке формы.</param>
        /// <param name="tokensCredentialsCollection">Коллекция идентификаторов токенов и их аутентификационных данных.</param>
        public TokenAuthHelper(Form parentForm, ITokenService tokenService, string tokenLabel, TokenCredentials[] tokensCredentialsCollection, bool persistCredentials)
        {
            // Logger is already set because the static constructor runs before the first instance
            // is created.
            Logger.Debug("TokenAuthHelper ctor");

            Helpers.CheckNull(parentForm, "Form");
            Helpers.CheckNull(tokenService, "TokenService");
            Helpers.CheckNull(tokenLabel, "TokenLabel");

            Logger.DebugFormat("Token Label: '{0}'", tokenLabel);
            Logger.DebugFormat("TokenCredentials: '{0}'", (tokensCredentialsCollection == null ? "Null" : tokensCredentialsCollection.Length.ToString()));
            Logger.DebugFormat("PersistCredenstials: '{0}'", persistCredentials);

            m_ParentForm = parentForm;
            m_TokenService = tokenService;
            m_TokenLabel = tokenLabel;
            m_PersistCredentials = persistCredentials;

            if (tokensCredentialsCollection != null && tokensCredentialsCollection.Length > 0)
            {
                // ToDictionary throws ArgumentException if two entries share a TokenId, so the
                // array must hold one entry per token.
                m_TokensCredentials = tokensCredentialsCollection.ToDictionary(c => c.TokenId, c => c);
            }
            else
            {
                // An empty dictionary rather than null lets OnCredentialsPresent and the persist
                // paths add entries without a null check.
                m_TokensCredentials = new Dictionary<string, TokenCredentials>();
            }

            // An empty array means no finger filter; GetBioAuthResult offers every enrolled finger
            // in that case.
            AllowedFingers = new EFinger[0];
            AuthType = AuthFactorType.Unknown;
            FormFactory = new BioFormFactory(m_TokenService);
            MustShowDialog = true;

            ControlLockType = TokenControlLockType.Full;
        }

        /// <summary>
        /// Uses the given label but never persists newly entered credentials.
        /// </summary>
        public TokenAuthHelper(Form parentForm, ITokenService tokenService, string tokenLabel)
            : this(parentForm, tokenService, tokenLabel, null, false) { }

        /// <summary>
        /// Uses an empty label, so PIN captions fall back to GetAppletUsage or the applet label,
        /// and persists entered credentials.
        /// </summary>
        public TokenAuthHelper(Form parentForm, ITokenService tokenService)
            : this(parentForm, tokenService, string.Empty, null, true) { }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null both when nothing is cached for the token and after Dispose has cleared the
        /// dictionary.
        /// </summary>
        public TokenCredentials GetStoredCredentials(string tokenId)
        {
            if ((m_TokensCredentials != null) && (m_TokensCredentials.ContainsKey(tokenId)))
            {
                return m_TokensCredentials[tokenId];
            }

            return null;
        }

        private static DialogResult ShowDialogSafelyImpl(IDialog childForm, IWin32Window owner)
        {
            return childForm.ShowDialog(owner);
        }

        /// <summary>
        /// The owner must be a Form, or the cast below throws; when called off the UI thread the
        /// dialog is shown through Invoke, which blocks until it closes and returns its
        /// DialogResult.
        /// </summary>
        public static DialogResult ShowDialogSafely(IDialog childForm, IWin32Window owner)
        {
            Logger.Debug("Calling ShowDialogSafely");

            Form f = (Form)owner;

            if (f.InvokeRequired)
            {
                ShowDialogSafelyDelegate showDialog = ShowDialogSafelyImpl;

                return (DialogResult)f.Invoke(showDialog, new object[] { childForm, owner });
            }

            return ShowDialogSafelyImpl(childForm, owner);
        }

        private delegate DialogResult ShowDialogSafelyDelegate(IDialog childForm, IWin32Window owner);

        /// <summary>
        /// Проверка устройства, что оно не заблокировано
        /// </summary>
        private void CheckTokenForLocked()
        {
            // State is re-read on every check, so a lock raised by a failed attempt earlier in the
            // same request is seen on the next one.
            m_TokenLockState.Refresh();

            // Only the flag matching ControlLockType aborts; for example with Pin, a token whose
            // bio is locked but PIN is not still passes. None and unknown values never throw.
            switch (ControlLockType)
            {
                case TokenControlLockType.Full:
                    if (m_TokenLockState.IsLocked)
                        throw new _CAPIAdapterException(_CAPIAdapterException.E_EAP_CAPI_USER_AUTH_IS_LOCKED);
                    break;
                case TokenControlLockType.Bio:
                    if (m_TokenLockState.IsBioLocked)
                        throw new _CAPIAdapterException(_CAPIAdapterException.E_EAP_CAPI_USER_BIO_IS_LOCKED);
                    break;
                case TokenControlLockType.Pin:
                    if (m_TokenLockState.IsPinLocked)
                        throw new _CAPIAdapterException(_CAPIAdapterException.E_EAP_CAPI_USER_PIN_IS_LOCKED);
                    break;
                case TokenControlLockType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns null when the token rejects the credential, which makes OnAuthHandler show the
        /// form again; a lock, a cancelled form or an unknown auth type ends the loop with an
        /// exception instead.
        /// </summary>
        private IAuthResult GetBioAuthResult(BioAuthenticator bioAuthenticator, out IAppletCredential appletCredential)
        {
            appletCredential = null;

            CheckTokenForLocked();

            // With AllowedFingers empty or null every finger from the authenticator is offered;
            // otherwise only the enrolled fingers whose index is in the list.
            IFingerInfo[] fingers = (AllowedFingers != null && AllowedFingers.Length > 0) ? bioAuthenticator.Info.Where(i => AllowedFingers.Contains(i.FingerIndex)).ToArray() : bioAuthenticator.Info;

            // The override only changes what the form displays; the credential below is built from
            // the authenticator's own AuthType.
            AuthFactorType authType = this.AuthType != AuthFactorType.Unknown ? this.AuthType : bioAuthenticator.AuthType;

            using (FingerPrintsAuthForm form = FormFactory.CreateAuthForm(fingers, authType, m_TokenLockState.IsBioLocked))
            {
                if (MustShowDialog == true && ShowDialogSafely(form, m_ParentForm) != DialogResult.OK)
                    throw new OperationCanceledException();

                Logger.DebugFormat("Bio auth type: '{0}'", bioAuthenticator.AuthType);

                // Only the first captured template is used; none gives null, which is valid for a
                // PIN-only answer under PinOrBio.
                IMatchTemplate matchTemplate = (form.MatchTemplates != null && form.MatchTemplates.Length > 0) ? form.MatchTemplates[0] : null;
                Logger.DebugFormat("BioDialog has PIN: '{0}'", (string.IsNullOrEmpty(form.Pin) == false));
                Logger.DebugFormat("BioDialog has matchTemplate: '{0}'", (matchTemplate != null));

                switch (bioAuthenticator.AuthType)
                {
                    case AuthFactorType.Bio:
                        appletCredential = BioAuthenticator.CreateCredentials(matchTemplate);
                        break;
                    case AuthFactorType.PinAndBio:
                        {
                            string pin = form.Pin;
                            appletCredential = BioAuthenticator.CreateCredentials(pin, matchTemplate);
                            break;
                        }
                    // A captured fingerprint wins: with a template a bio credential is built,
                    // otherwise the typed PIN is used.
                    case AuthFactorType.PinOrBio:
                        {
                            if (matchTemplate != null)
                                appletCredential = BioAuthenticator.CreateCredentials(matchTemplate);
                            else
                                appletCredential = BioAuthenticator.CreateCredentials(form.Pin);
                        }
                        break;
                    default:
                        throw new _CAPIAdapterException(_CAPIAdapterException.E_EAP_CAPI_UNKNOWN_AUTH_TYPE);
                }

                if (appletCredential == null)
                    throw new Exception("AppletCredential can not be null");

                // Any validation failure is swallowed after the remaining attempts are shown and
                // logged, so the caller can retry with a new form.
                try
                {
                    IAuthResult authResult = bioAuthenticator.ValidateCredentials(appletCredential);
                    return authResult;
                }
                catch (Exception ex)
                {
                    m_TokenLockState.ShowCurrentTrys(TokenAuthType.User);
                    Logger.Error("BIO Authentication error", ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// The PIN credential is built with the authenticator's own token auth type, while
        /// tokenAuthType only selects which attempt counter is shown on failure.
        /// </summary>
        private IAuthResult ValidatePinCredentials(IAuthenticator authenticator, [TraceSecret] string pin, TokenAuthType tokenAuthType, out IAppletCredential appletCredential)
        {
            appletCredential = null;

            try
            {
                CheckTokenForLocked();

                PinAuthenticator pinAuthenticator = PinAuthenticator.GetAuthenticator(authenticator);
                var cred = PinAuthenticator.CreateCredentials(pin, pinAuthenticator.TokenAuthType);
                var result = authenticator.ValidateCredentials(cred);
                appletCredential = cred;

                return result;
            }                        
            catch (_CAPIAdapterException ce)
            {
                m_TokenLockState.ShowCurrentTrys(tokenAuthType);

                Logger.Error("PIN Authentication error", ce);
                throw;
            }
            catch (Exception ex)
            {
                m_TokenLockState.ShowCurrentTrys(tokenAuthType);

                Logger.Error("PIN Authentication error", ex);
                throw new _CAPIAdapterException(_CAPIAdapterException.E_EAP_CAPI_USER_AUTH_FAILED, ex);
            }
        }

        /// <summary>
        /// Caches a credential obtained elsewhere; an existing credential for the same applet and
        /// auth type is kept and the new one is ignored.
        /// </summary>
        public void OnCredentialsPresent(string tokenId, string appletId, TokenAuthType tokenAuthType, IAppletCredential appletCredential)
        {
            Logger.DebugFormat("OnCredentialsPresent: TokenId:'{0}, AppletId:'{1}', tokenAuthType:'{2}'", tokenId, appletId, tokenAuthType);

            TokenCredentials tokenCredentials = GetStoredCredentials(tokenId);

            if (tokenCredentials != null)
            {
                if (tokenCredentials.GetAppletCredential(appletId, tokenAuthType) != null)
                    return;

                tokenCredentials.AddAppletCredential(appletId, tokenAuthType, appletCredential);
            }
            else
            {
                tokenCredentials = new TokenCredentials(tokenId);
                tokenCredentials.AddAppletCredential(appletId, tokenAuthType, appletCredential);

                // Indexer assignment adds the token entry without throwing if the key was added in
                // the meantime.
                m_TokensCredentials[tokenId] = tokenCredentials;
            }            
        }

        /// <summary>
        /// Оработчик события AuthHandler.
        /// </summary>
        /// <param name="readerName">The reader name.</param>
        /// <param name="session">The token session.</param>
        /// <param name="appletId">The applet id.</param>
        /// <param name="authenticator">The authenticator.</param>
        /// <returns></returns>
        public IAuthResult OnAuthHandler(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            Logger.Debug("OnAuthHandler >>>");
            Logger.DebugFormat("TokenId: '{0}', AppletId: '{1}'", session.TokenId, appletId);

            Helpers.CheckNull(authenticator, "Authenticator");

            try
            {
                // Must come first: CheckTokenForLocked, the attempt display and
                // GetPinDialogCaption all read this state for the current session.
                m_TokenLockState = new TokenLockState(session, authenticator.AuthType);

                // User is the default; a PIN authenticator can narrow it, for example to DSPIN,
                // unless it reports NotDefined.
                TokenAuthType tokenAuthType = TokenAuthType.User;

                if (authenticator.AuthType == AuthFactorType.Pin)
                {
                    PinAuthenticator pinAuthenticator = PinAuthenticator.GetAuthenticator(authenticator);
                    if ((pinAuthenticator != null) && (pinAuthenticator.TokenAuthType != TokenAuthType.NotDefined))
                        tokenAuthType = pinAuthenticator.TokenAuthType;
                }
                
                TokenCredentials tokenCredentials = GetStoredCredentials(session.TokenId);                

                IAppletCredential appletCredential = null;

                if (tokenCredentials != null)
                {
                    // Container-scoped requests with an object name look up the credential stored
                    // for that object, matching how the PIN path persists them.
                    if ((authenticator.AuthScope == AuthScope.Container) && (string.IsNullOrEmpty(authenticator.AuthObjectName) == false))
                    {
                        appletCredential = tokenCredentials.GetAppletCredential(appletId, authenticator.AuthObjectName, tokenAuthType);
                    }
                    else
                    {
                        appletCredential = tokenCredentials.GetAppletCredential(appletId, tokenAuthType);
                    }
                }

                Logger.DebugFormat("Stored AppletCredential: '{0}'", (appletCredential != null) ? appletCredential.GetType().Name : "Null");

                // A cached credential is validated without any dialog; a failure here is not
                // retried and propagates to the outer catch.
                if (appletCredential != null)                
                {                
                    CheckTokenForLocked();

                    Logger.Debug("Validating stored applet credential...");

                    return authenticator.ValidateCredentials(appletCredential);
                }

                if (authenticator.AuthType == AuthFactorType.Bio || authenticator.AuthType == AuthFactorType.PinAndBio || authenticator.AuthType == AuthFactorType.PinOrBio)
                {
                    Logger.DebugFormat("BIO authenticator. AuthType: '{0}' TokenLabel: '{1}' Persist: '{2}' AllowedFingers: '{3}' ReaderName: '{4}'", AuthType, (m_TokenLabel ?? "NULL"), m_PersistCredentials, ((AllowedFingers == null) ? "NULL" : string.Join(", ", AllowedFingers.Select(f => f.ToString()))), readerName);

                    BioAuthenticator bioAuthenticator = BioAuthenticator.GetAuthenticator(authenticator);
                    
                    
                    IAuthResult result;
                    IAppletCredential bioAppletCredential;

                    // Repeats the fingerprint prompt after each rejected attempt; only success or
                    // an exception leaves the loop.
                    do
                    {
                        bioAppletCredential = null;
                        result = GetBioAuthResult(bioAuthenticator, out bioAppletCredential);
                    } while (result == null);
                                        
                    if (m_PersistCredentials == true)
                    {
                        // Bio credentials are always stored under the applet key, not under a
                        // container object name.
                        if (tokenCredentials != null)
                        {
                            tokenCredentials.AddAppletCredential(appletId, tokenAuthType, bioAppletCredential);
                        }
                        else
                        {
                            tokenCredentials = new TokenCredentials(session.TokenId);
                            tokenCredentials.AddAppletCredential(appletId, tokenAuthType, bioAppletCredential);
                            m_TokensCredentials[session.TokenId] = tokenCredentials;
                        }
                    }
                    
                    return result;
                }

                if (authenticator.AuthType == AuthFactorType.Pin)
                {
                    PinAuthenticator pinAuthenticator = PinAuthenticator.GetAuthenticator(authenticator);

                    Logger.DebugFormat("PIN authenticator. AuthType: '{0}' TokenLabel: '{1}' Persist: '{2}' AuthScope: '{3}', CredentialInputType: '{4}', AuthObjectName: '{5}', TokenAuthType: '{6}', ReaderName: '{7}'", AuthType, (m_TokenLabel ?? "NULL"), m_PersistCredentials, authenticator.AuthScope, authenticator.CredentialInputType, authenticator.AuthObjectName, pinAuthenticator.TokenAuthType, readerName);

                    // Set by validationCallback, which the PIN dialog calls with the entered PIN;
                    // the value returned below is the one from the last call.
                    IAuthResult authResult = null;

                    Action<string> validationCallback = pin => {
                        IAppletCredential cred;

                        authResult = ValidatePinCredentials(authenticator, pin, tokenAuthType, out cred);

                        Logger.DebugFormat("PinAuthenticator -> Persist credentials: '{0}', AppletCredential: '{1}'", m_PersistCredentials, (cred != null) ? cred.GetType().Name : "Null");
                        
                        if (m_PersistCredentials == true && cred != null)
                        {
                            string objName = null;
                            
                            // Container scope with a named object stores under that object so the
                            // lookup in the container branch above finds it next time.
                            if (authenticator.AuthScope == AuthScope.Container && string.IsNullOrEmpty(authenticator.AuthObjectName) == false)
                                objName = authenticator.AuthObjectName;

                            if (tokenCredentials != null)
                            {                                
                                if (objName != null)
                                    tokenCredentials.AddAppletCredential(appletId, objName, tokenAuthType, cred);
                                else
                                    tokenCredentials.AddAppletCredential(appletId, tokenAuthType, cred);
                            }
                            else
                            {
                                // This path is reached only when nothing was cached for the token
                                // before the prompt.
                                TokenCredentials newCreds = new TokenCredentials(session.TokenId);
                            
                                if (objName != null)
                                    newCreds.AddAppletCredential(appletId, objName, tokenAuthType, cred);
                                else
                                    newCreds.AddAppletCredential(appletId, tokenAuthType, cred);

                                m_TokensCredentials[session.TokenId] = newCreds;
                            }
                        }
                    };

                    string caption = null;

                    // Token scope uses GetAppletUsage, the token label or the applet label;
                    // container scope names the object; any empty result falls back to the generic
                    // not-available text.
                    if (authenticator.AuthScope == AuthScope.Token)
                    {
                        caption = GetPinDialogCaption(session.TokenId, appletId);
                    }
                    else if (authenticator.AuthScope == AuthScope.Container && (string.IsNullOrEmpty(authenticator.AuthObjectName) == false))
                    {
                        caption = string.Format(_Messages.TokenAuthHelper_Container, authenticator.AuthObjectName);
                    }
                        
                    if (string.IsNullOrEmpty(caption))
                        caption = _Messages.TokenAuthHelper_NotAvailable;

                    
                    using (IDialog pinDialog = CreatePinDialog(authenticator.CredentialInputType, pinAuthenticator.TokenAuthType, caption, (pin) => { validationCallback(pin); }))
                    {
                        // Cancelling the dialog is reported as OperationCanceledException rather
                        // than a null result.
                        if (ShowDialogSafely(pinDialog, m_ParentForm) != DialogResult.OK)
                            throw new OperationCanceledException();
                    }

                    return authResult;
                }

                // Reached for any auth factor other than Bio, PinAndBio, PinOrBio or Pin.
                throw new NotSupportedException("Unsupported authenticator type");
            }
            catch (Exception ex)
            {
                Logger.Error("Authentication error", ex);
                // Rethrows with the original stack after logging, so callers see the exception
                // unchanged.
                throw;
            }
            finally
            {
                Logger.Debug("OnAuthHandler <<<");
            }
        }

        /// <summary>
        /// New input asks the user to set a PIN; Existing asks for the current one, with a DS-PIN
        /// header only when the token auth type is DSPIN.
        /// </summary>
        private IDialog CreatePinDialog(CredentialInputType credentialInputType, TokenAuthType tokenAuthType, string caption, Action<string> validationCallback)
        {
            switch (credentialInputType)
            {
                case CredentialInputType.New:
                    return new SetPINDialog(caption, validationCallback) { Text = _Messages.TokenAuthHelper_CreatePinDialog_SetPin_Header };

                case CredentialInputType.Existing:
                    PINDialog form = new PINDialog(caption, validationCallback);

                    if (tokenAuthType == TokenAuthType.DSPIN)
                    {
                        form.Text = _Messages.TokenAuthHelper_CreatePinDialog_EnterDSPin_Header;
                    }
                    else
                    {
                        form.Text = _Messages.TokenAuthHelper_CreatePinDialog_EnterPin_Header;
                    }

                    return form;

                default:
                    throw new NotSupportedException("Unsupported credential input type");
            }
        }

        /// <summary>
        /// A non-blank GetAppletUsage result is used first, then m_TokenLabel, then the applet
        /// label from the lock state; the result can still be null or empty, which the caller
        /// replaces with a default.
        /// </summary>
        private string GetPinDialogCaption(string tokenId, string appletId)
        {            
            string tokenLabel = string.Empty;

            if (GetAppletUsage != null)
            {
                tokenLabel = GetAppletUsage(tokenId, appletId);
            }

            if (string.IsNullOrWhiteSpace(tokenLabel) == false)
                return tokenLabel;

            tokenLabel = m_TokenLabel;

            if (string.IsNullOrEmpty(tokenLabel) && m_TokenLockState != null && m_TokenLockState.AppletLabel != null)
                tokenLabel = m_TokenLockState.AppletLabel;

            return tokenLabel;
        }

        /// <summary>
        /// The handler is attached only while action runs and detached in finally even when action
        /// throws; a null action does nothing and attaches nothing.
        /// </summary>
        public void RunWithAuth(ITokenService service, Action action)
        {
            if (action != null)
            {
                try
                {
                    service.OnAuthRequired += OnAuthHandler;
                    action();
                }
                finally
                {
                    service.OnAuthRequired -= OnAuthHandler;
                }
            }
        }

        public void RunWithAuth(ICryptoService service, Action action)
        {
            if (action != null)
            {
                try
                {
                    service.OnAuthRequired += OnAuthHandler;
                    action();
                }
                finally
                {
                    service.OnAuthRequired -= OnAuthHandler;
                }
            }
        }

        /// <summary>
        /// Only drops references; no service handlers are detached here, since RunWithAuth already
        /// removes them after each action.
        /// </summary>
        public void Dispose()
        {
            m_TokenService = null;
            m_TokenLabel = null;
            m_ParentForm = null;
            m_TokensCredentials = null;
            m_TokenLockState = null;
            AllowedFingers = null;
            FormFactory = null;
        }

        #endregion

        #region Misc functions
        /// <summary>
        /// Runs once before the first use of the class, so the static ShowDialogSafely can also
        /// log.
        /// </summary>
        static TokenAuthHelper()
        {            
            Logger = LogManager.GetLogger(typeof(TokenAuthHelper));
        }
        #endregion
    }
}
