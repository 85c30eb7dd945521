/*
 * Tracks one client session through the Closed, Opening, Opened and Closing states and drives
 * authentication through the WsProxy from a monitor pass. Callers only post requests:
 * NeedOpenSession and NeedCloseSession store request objects under their own lockers, and
 * MonitorImpl acts on them later, but only while the connectivity state from
 * CurrentContext.StateManager allows it. OpenSession picks credentials from the remembered Config
 * entry, the connected tokens or a dialog, then calls WsProxy.Authenticate. The proxy's
 * Authenticated and NotAuthenticated events update the authentication info and raise
 * notifications. The WsClient callbacks read the token and password fields that the Authenticate
 * helpers fill just before each call.
 */
using System;
using System.Linq;
using System.ServiceModel.Security;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility.Controls;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Client.UI.Extensibility.StateManager;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using MelmeLin.Common.UI;
using MelmeLin.Transport;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common.Host;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using log4net;
using Messages = MelmeLin.Client.UI.Extensibility.Localization.Messages;

namespace MelmeLin.Client.UI.Extensibility.SessionManager
    {
    /// <summary>
    /// Keeps the session state in _session and changes it only through SetSessionState, which
    /// raises OnSessionStateChanged once per real transition. The ThreadMonitor base gets
    /// settings.Timeout, and this class supplies Initialize, MonitorImpl and Logger.
    /// </summary>
    public class SessionManager : ThreadMonitor, ISessionManager
        {
        #region Private fields

        /// <summary>
        /// Поля с настройками сессии (полученными при инициализации)
        /// </summary>
        private readonly SessionManagerSettings _settings;

        /// <summary>
        /// The logger is named after the class's short name, and the Logger override returns it, so
        /// logging in the base class goes through the same logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SessionManager).Name);

        /// <summary>
        /// Текущая сессия (открыта ли, закрыта и т.д.)
        /// </summary>
        private ESessionState _session = ESessionState.Closed;
        
        /// <summary>
        /// Информация о последнем состоянии Connectivity layer
        /// </summary>
        private StateInfo _lastState; 

        /// <summary>
        /// Информация из успешной (или не очень) сессии 
        /// </summary>
        private StsAuthenticateInfo _authenticateInfo;

        /// <summary>
        /// Запрошена попытка открыть сессию
        /// </summary>
        private volatile NeedOpenSessionInfo _needOpenSession;

        /// <summary>
        /// Запрошена попытка закрыть сессию
        /// </summary>
        private volatile NeedCloseSessionInfo _needCloseSession;

        /// <summary>
        /// Локер для открытия сессии
        /// </summary>
        private readonly object _openSessionLocker = new object();

        /// <summary>
        /// Локер для закрытия сессии
        /// </summary>
        private readonly object _closeSessionLocker = new object();

        /// <summary>
        /// Информация о токене который маркалось при открытии сессии
        /// </summary>
        private TokenInfo _lastSelectedTokenInfo;

        /// <summary>
        /// Информация о паре логин\пароль
        /// </summary>
        private PasswordCredentials _lastpPasswordCredentials;

        /// <summary>
        /// Форма диалогового окна для выбора доменной авторизации
        /// </summary>
        private readonly CredentialSelectorDialog _credentialSelector;

        #endregion

        #region Configuration Fields

        /// <summary>
        /// These six values are copied from Config once, by CacheConfigSettings in the constructor,
        /// so later changes to Config do not reach them. RememberLastCredentials and LogonPriority
        /// are different: OpenSession and UpdateCredentialsByOtherTriggers read those from Config
        /// on every attempt.
        /// </summary>
        private bool _closeSessionOnDeviceDisconnected;
        /// <summary>
        /// When true, MonitorImpl closes an opened session as soon as the connectivity state stops
        /// allowing session work. When false, it closes only if the state's
        /// AvaliableForStaySessionOpened is false.
        /// </summary>
        private bool _closeSessionOnSwitchOffline;
        /// <summary>
        /// Gates TryOpenSessionOnDeviceConnected: when false, a newly connected token never posts
        /// an open request.
        /// </summary>
        private bool _openSessionOnDeviceConnected;
        /// <summary>
        /// Gates TryOpenSessionOnSwitchOnline: when false, a detected switch to online posts no
        /// open request.
        /// </summary>
        private bool _openSessionOnSwitchOnline;
        /// <summary>
        /// Milliseconds that OpenSession sleeps before choosing credentials when the reason is
        /// ByAppStart. Thread.Sleep treats 0 as a yield and -1 as an endless wait, and it throws on
        /// any other negative value, which OpenSession then reports as an open failure.
        /// </summary>
        private int _waitAfterAppStartBeforeOpenSession;
        /// <summary>
        /// The same delay rule for the BySwitchOnline reason, applied on the thread running the
        /// monitor pass.
        /// </summary>
        private int _waitAfterSwitchOnlineBeforeOpenSession;

        #endregion

        #region Events

        /// <summary>
        /// Событие об изменении состояния сессии
        /// </summary>
        public event EventHandler<SessionStateErrorArgs> OnSessionStateChanged;

        /// <summary>
        /// Событие о необходимости вывести уведомление об изменении состояния сессии
        /// </summary>
        public event EventHandler<SessionNotifyEventArgs> OnSessionNotify;

        /// <summary>
        /// Generated when session is disabled (manipulations to open and close is avaliable).
        /// </summary>
        public event EventHandler OnSessionDisabled;

        /// <summary>
        /// Generated when session is enabled (manipulations to open and close is avaliable).
        /// </summary>
        public event EventHandler<SessionCurrentStateEventArgs> OnSessionEnabled;

        /// <summary>
        /// Generated when simple auth dialog state changes.
        /// </summary>
        public event EventHandler<AuthDialogStateEventArgs> OnAuthDialogStateChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">Параметры (текущие параметры клиента/пользователя + заекшуены в сервисах + др.)</param>
        [Trace]
        public SessionManager(SessionManagerSettings settings)
            : base(settings.Timeout)
        {
            // The settings are kept for MainWindowHandle, which ShowCredentialDialog uses both as
            // the dialog owner and as the invoke target.
            _settings = settings;
            // One dialog instance is created here and reused by every GetCredentialTypeBySelector
            // call, which overwrites its PriorityCredentials each time.
            _credentialSelector = new CredentialSelectorDialog();

            // Runs before the EventDispatcher subscription below, so even a token event handled
            // right away sees the configured gates instead of the default false values.
            CacheConfigSettings();

            // настраиваем AHTL для взаимодействия с 
            settings.WsClient.GetSelectedToken = GetSelectedToken;
            // Gives the WsClient two callbacks. Both return fields that AuthenticateToken,
            // AuthenticatePassword and AuthenticateDomainPassword set just before calling
            // WsProxy.Authenticate. The EventDispatcher subscription that follows is what turns a
            // connected token into an open request.
            settings.WsClient.GetUserNameAndPassword = GetLastUsernameAndPassword;

            // подписываемся на менеджер сессий
            CurrentContext.EventDispatcher.OnConnectedDisconnected += EventDispatcherOnConnectedDisconnected;
        }

        #endregion

        #region ISessionManager Members

        /// <summary>
        /// Reads _session without a lock. The private setter ignores a repeat of the current state;
        /// otherwise it goes through SetSessionState with a null error, so a plain assignment
        /// raises OnSessionStateChanged with no error attached.
        /// </summary>
        [Trace]
        public ESessionState Session
        {
            get
            {
                return _session;
            }
            private set
            {
                if (_session == value) return;

                SetSessionState(value, null);
            }
        }

        /// <summary>
        /// Holds the info from the last Authenticated proxy event. WsProxyOnNotAuthenticated resets
        /// it to null, so it is null before the first successful authentication and after each
        /// NotAuthenticated event.
        /// </summary>
        [Trace]
        public StsAuthenticateInfo AuthenticateInfo
        {
            get
            {
                return _authenticateInfo;
            }
        }
        
        /// <summary>
        /// Public entry for open requests. A request is recorded only while the session is Closed,
        /// and MonitorImpl acts on it in a later pass. A request made while another is pending
        /// replaces it, so the last reason wins.
        /// </summary>
        [Trace]
        public void NeedOpenSession(EOpenSessionReason reason)
        {
            NeedOpenSessionImpl(new NeedOpenSessionInfo(reason));
        }

        /// <summary>
        /// Public close request with no error, so the resulting Closed state event carries a null
        /// error, unlike closes triggered by rejected credentials in WsProxyOnNotAuthenticated.
        /// </summary>
        [Trace]
        public void NeedCloseSession()
        {
            NeedCloseSession(null);
        }

        /// <summary>
        /// Checks given tokenId is same as current token.
        /// </summary>
        [Trace]
        public bool IsNeedCloseSessionOnDeviceDisconnected(string tokenId)
        {
            // Only answers the question and changes no state. It returns true only when every
            // check passes, in this order: a non-empty id, the cached close-on-disconnect gate, an
            // Opened session, authentication info with Token credentials, a remembered token, and
            // a matching id. Example: a session opened by password and token "A" unplugged returns
            // false at the credential type check.
            if (string.IsNullOrEmpty(tokenId))
            {
                Logger.Warn("Given tokenId is null or empty");
                return false;
            }

            if (!_closeSessionOnDeviceDisconnected)
                {
                Logger.Debug("_closeSessionOnDeviceDisconnected is false. Skip");
                return false;
                }

            Logger.DebugFormat("Token disconnected. TokenId: {0}", tokenId);

            if (Session != ESessionState.Opened)
                {
                Logger.Debug("Session is not opened. Do nothing");
                return false;
                }

            if (_authenticateInfo == null)
            {
                Logger.Warn("_authenticateInfo is null but session is open. Do nothing, there is a bug in code");
                return false;
            }

            if (_authenticateInfo.CredentialType != EClientCredentialType.Token)
            {
                Logger.DebugFormat("Session opened with {0} credentials. Do nothing", _authenticateInfo.CredentialType);
                return false;
            }

            if (_lastSelectedTokenInfo == null)
            {
                Logger.Warn("_lastSelectedTokenInfo is null but session is open. Do nothing, there is a bug in code");
                return false;
            }

            //// if disconnected token was selected for auth - try change session state
            if (string.Equals(_lastSelectedTokenInfo.TokenId, tokenId, StringComparison.CurrentCultureIgnoreCase))
            {
                // The match uses the current culture ignoring case, while
                // UpdateCredentialsByOtherTriggers matches token ids with the invariant culture.
                Logger.Debug("Auth token has been disconnected");
                return true;
            }

            Logger.Debug("Another token disconnected");
            return false;
        }

        #endregion

        #region ThreadMonitor methods

        protected override ILog Logger
        {
            get { return _logger; }
            }

        [Trace]
        protected override void Initialize()
        {
            // Attaches the proxy handlers that keep _authenticateInfo current and turn rejected
            // credentials into close requests. The EventDispatcher handler, by contrast, is
            // attached in the constructor.
            CurrentContext.WsProxy.NotAuthenticated += WsProxyOnNotAuthenticated;
            CurrentContext.WsProxy.Authenticated += WsProxyAuthenticated;
        }

        /// <summary>
        /// Метод в цикле монитора для открытия и закрытия сессии при необходимости
        /// </summary>
        /// <param name="initialization">Инициализация</param>
        [Trace]
        protected override void MonitorImpl(bool initialization)
        {
            // Each pass first compares the current connectivity state with _lastState, so
            // OnSessionEnabled or OnSessionDisabled fires once per change. It then acts on at most
            // one kind of request: a close when Opened, an open when Closed, and nothing while
            // Opening or Closing. Open and close run synchronously inside this method, so a slow
            // authentication holds up the pass.
            Logger.DebugFormat("\tCurrent session is {0}", _session);
            Logger.DebugFormat("\tNeedOpen: {0}", _needOpenSession);
            Logger.DebugFormat("\tNeedClose: {0}", _needCloseSession);

            // The state is read once and used for the whole pass. The finally block stores it in
            // _lastState even when the pass throws, so the next pass compares against this state.
            var state = CurrentContext.StateManager.CurrentState;
            Logger.DebugFormat("State - '{0}'", state);

            try
            {
                if (IsStateAvaliableForSession(state))
                {
                    Logger.Debug("State avaliable for session manipulations");

                    // The single | evaluates both sides, which is harmless because the check has
                    // no side effects. A null state counts as unavailable and _lastState is null
                    // until a pass finishes, so the first available pass raises OnSessionEnabled
                    // even without initialization. The args carry the current session and
                    // AuthInfo.
                    if (!IsStateAvaliableForSession(_lastState) | initialization)
                    {
                        var evargs = new SessionCurrentStateEventArgs(_session) { AuthInfo = _authenticateInfo };
                        OnSessionEnabled.RaiseEventAsyncAndSafe(this, evargs);
                        Logger.DebugFormat("Event OnSessionEnabled raised. Args: {0}", evargs);
                    }

                    switch (_session)
                    {
                        case ESessionState.Opened:
                        {
                            Logger.Debug("Current session is opened. Lets check need to close it");

                            // если надо закрыть сессию - закрываем
                            lock (_closeSessionLocker)
                            {
                                // The request is consumed under _closeSessionLocker, the lock
                                // NeedCloseSession also takes, so no new request can be written
                                // between this check and the reset in finally. A close requested
                                // while Opening stays pending and is handled in a pass that finds
                                // the session Opened.
                                if (_needCloseSession != null)
                                {
                                    Logger.Debug("We have to close session. Lets try");
                                    try
                                    {
                                        CloseSession(_needCloseSession.Error);
                                        Logger.Debug("Session has been closed");
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error("Failed to close session", ex);
                                        // The finally block has already cleared the request when
                                        // the exception leaves, so a failed close is not retried
                                        // in the next pass.
                                        throw;
                                    }
                                    finally
                                    {
                                        _needCloseSession = null;
                                    }
                                    // This break leaves the switch, not only the lock, so the log
                                    // line below saying there is nothing to close is skipped.
                                    break;
                                }
                            }

                            Logger.Debug("There is no need to close session");
                            break;
                        }

                        case ESessionState.Closed:
                        {
                            // Runs before the open check, so a switch-online request posted here
                            // is picked up in the same pass.
                            TryOpenSessionOnSwitchOnline(state);

                            Logger.Debug("Current session is closed. Lets check need to open it");

                            //// если сейчас не запущено открытие сессии - запускаем
                            lock (_openSessionLocker)
                            {
                                // _openSessionLocker stays held for the whole OpenSession call.
                                // NeedOpenSessionImpl callers that passed their unlocked Closed
                                // check block on it, and new callers skip it once Opening is set.
                                // As a result, _needOpenSession cannot change while OpenSession
                                // reads its Reason and Arg.
                                if (_needOpenSession != null)
                                {
                                    Logger.Debug("We have to open session. Lets try");
                                    try
                                    {
                                        // Update notifications stay switched off while the open
                                        // runs, including any credential dialog, and are switched
                                        // back on even if it throws.
                                        DoWithoutUpdateNotification(OpenSession);
                                        Logger.Debug("Session has been opened");
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error("Failed to open session", ex);
                                        throw;
                                    }
                                    finally
                                    {
                                        // The request is dropped whatever the outcome, so after a
                                        // failed or cancelled open another NeedOpenSession call is
                                        // needed before the next attempt.
                                        _needOpenSession = null;
                                    }
                                }
                            }
                        }
                            break;

                        case ESessionState.Opeinig:
                            // In the two transient states, pending open and close requests are
                            // left untouched for a later pass.
                            Logger.Debug("Current session is opening. Nothing to do. Skip");
                            break;

                        case ESessionState.Closing:
                            Logger.Debug("Current session is closing. Nothing to do. Skip");
                            break;
                    }
                }
                else
                {
                    // While connectivity does not allow session work, pending open and close
                    // requests are discarded, not kept for later.
                    Logger.Debug("State is not avaliable for session manipulations");

                    // Fires on the first unavailable pass after an available one, and also on the
                    // initialization pass.
                    if (IsStateAvaliableForSession(_lastState) | initialization)
                    {
                        // raise event that session was disbled - simple auth dialog button must be disabled
                        OnSessionDisabled.RaiseEventAsyncAndSafe(this);
                        Logger.Debug("Event OnSessionDisabled raised");
                    }

                    _needOpenSession = null;
                    _needCloseSession = null;

                    // Example of the close rule: with _closeSessionOnSwitchOffline false and
                    // AvaliableForStaySessionOpened true, the session stays Opened; with the gate
                    // true, it closes whatever the state says. This close passes a null error.
                    if (_session == ESessionState.Opened)
                    {
                        Logger.DebugFormat("_closeSessionOnSwitchOffline: {0}", _closeSessionOnSwitchOffline);
                        Logger.DebugFormat("AvaliableForStaySessionOpened: {0}", state.AvaliableForStaySessionOpened);

                        // если режим отличный от Online, то закрываем сессию
                        if (_closeSessionOnSwitchOffline || (!_closeSessionOnSwitchOffline && !state.AvaliableForStaySessionOpened))
                        {
                            Logger.Debug("We have to close session because state is not avaliable for session");

                            try
                            {
                                CloseSession(null);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("Failed to close session", ex);
                                throw;
                            }
                        }
                    }
                }
            }
            finally
            {
                _lastState = state;
            }
        }

        /// <summary>
        /// A switch to online means two things: the current state allows opening, and the previous
        /// pass saw the server or the service connection as No. With no previous state, as on the
        /// first pass, nothing is posted, and only the No value counts as offline.
        /// </summary>
        private void TryOpenSessionOnSwitchOnline(StateInfo state)
        {
            if (state.AvaliableForOpenSession)
            {
                if (_lastState != null && (_lastState.ConnectedToServer == EConnectionState.No
                    || _lastState.ConnectedToService == EConnectionState.No))
                {
                    Logger.DebugFormat("Switch to online detected. OpenSessionOnSwitchOnline trigger is {0}",
                                                    _openSessionOnSwitchOnline);

                    if (_openSessionOnSwitchOnline)
                    {
                        Logger.Debug("Set needopensession = true");
                        // Uses the public path, so the request is still ignored unless the session
                        // is Closed.
                        NeedOpenSession(EOpenSessionReason.BySwitchOnline);
                    }
                }
            }
        }

        [Trace]
        private void NeedOpenSession(string tokenId)
        {
            // The token id travels in Arg with the ByDeviceConnected reason, and
            // UpdateCredentialsByTokenTrigger later matches connected tokens against it.
            NeedOpenSessionImpl(new NeedOpenSessionInfo(EOpenSessionReason.ByDeviceConnected) { Arg = tokenId });
        }

        [Trace]
        private void NeedOpenSessionImpl(NeedOpenSessionInfo info)
        {
            // Double-checked: the unlocked read skips the lock when the session is clearly busy.
            // The read under _openSessionLocker guards against a change by MonitorImpl, which
            // holds the same lock for the whole open.
            if (_session == ESessionState.Closed)
            {
                lock (_openSessionLocker)
                {
                    if (_session == ESessionState.Closed)
                    {
                        _needOpenSession = info;
                        Logger.DebugFormat("NeedOpen has been set to 'true'");
                    }
                    else
                    {
                        Logger.DebugFormat("Session is not in closed state. Perhaps it was made in other thread. Skip NeedOpen flag set");
                    }
                }
            }
            else
            {
                Logger.DebugFormat("Current session already opened or opening. Skip NeedOpen flag set");
            }
        }

        /// <summary>
        /// Изменение состояния сессии
        /// </summary>
        /// <param name="state">Новое состояние сессии</param>
        /// <param name="error">Ошибка (если есть)</param>
        /// <param name="wasCanceled">Признак операции, которая была прервана</param>
        /// <param name="cancelReason">Причина, по которой была прервана операция</param>
        /// <param name="reason">Причина открытия сессии</param>
        [Trace]
        private void SetSessionState(ESessionState state, Exception error, bool wasCanceled = false, string cancelReason = null, EOpenSessionReason? reason = null)
        {
            // The previous state is captured before the write, so the args carry both the old and
            // the new state. AuthInfo is the _authenticateInfo value at this moment, which is null
            // after a NotAuthenticated event. A call with the current state does nothing and drops
            // its error and cancel details.
            if (_session != state)
            {
                var current = _session;
                Logger.DebugFormat("LastSession has been set to: {0}", current);

                _session = state;
                Logger.DebugFormat("Session has been set to: {0}", _session);

                var evargs = new SessionStateErrorArgs(_session, current, error)
                {
                    AuthInfo = _authenticateInfo,
                    Canceled = wasCanceled,
                    OpenSessionReason = reason,
                    CancelReason = cancelReason
                };
                OnSessionStateChanged.RaiseEventAsyncAndSafe(this, evargs);

                Logger.DebugFormat("Event OnSessionStateChanged raised. Args: {0}", evargs);
            }
        }

        [Trace]
        private void NeedCloseSession(Exception error)
        {
            Logger.DebugFormat("Current session: {0}", _session);

            // The first pending close wins: a later request, with or without an error, returns
            // here and its error is lost. This check runs without the lock.
            if (_needCloseSession != null)
            {
                Logger.Debug("_needCloseSession already set. Skip at this time");
                return;
            }

            // A close may be requested while Opening; it stays pending until MonitorImpl finds the
            // session Opened. Closed and Closing ignore the request.
            var current = _session;

            switch (current)
            {
                case ESessionState.Opeinig:
                case ESessionState.Opened:
                    lock (_closeSessionLocker)
                    {
                        // Read again under _closeSessionLocker, because MonitorImpl may have
                        // closed the session between the switch and taking the lock.
                        if (_session == ESessionState.Opened || _session == ESessionState.Opeinig)
                        {
                            _needCloseSession = new NeedCloseSessionInfo { Error = error };
                            Logger.DebugFormat("NeedClose set true, _needCloseSessionError set to '{0}'", error);

                        }
                        else
                        {
                            Logger.DebugFormat("Current session already Closed after unlock thread. Skip NeedClose flag set");
                        }
                    }
                    break;

                case ESessionState.Closed:
                    Logger.DebugFormat("Current session already Closed. Skip NeedClose flag set");
                    break;

                case ESessionState.Closing:
                    Logger.DebugFormat("Current session pending Closing state. Skip NeedClose flag set");
                    break;
            }
        }

        /// <summary>
        /// Обработчик события о том, что прокси аутентифицировался
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        [Trace]
        private void WsProxyAuthenticated(object sender, AuthEventArgs e)
        {
            Logger.DebugFormat("Authenticated event handled.");
            // Stored before the notification, so any later SetSessionState puts this info into the
            // OnSessionStateChanged args. The token id is shown only for token credentials, using
            // the token remembered by AuthenticateToken; otherwise Arg4 falls back to the
            // localized not-available text.
            _authenticateInfo = e.Info;

            var tokenInfo = (_authenticateInfo.CredentialType == EClientCredentialType.Token && _lastSelectedTokenInfo != null)
                                ? "TokenId=" + _lastSelectedTokenInfo.TokenId
                                : null;

            var evargs = new SessionNotifyEventArgs(Messages.E_EAP_AGENT_ONSESSIONOPENED, ESessionAction.Opened)
            {
                IconType = ToolTipIcon.Info,
                Arg1 = _authenticateInfo.FullName,
                Arg2 = _authenticateInfo.CredentialTypeStr,
                Arg3 = _authenticateInfo.AccountSystemName,
                Arg4 = (tokenInfo == null ? Messages.E_EAP_AGENT_NA : tokenInfo)
            };

            OnSessionNotify.RaiseEventAsyncAndSafe(this, evargs);
        }

        /// <summary>
        /// Обработчик события о том, что прокайси не смогла аутентифицировать
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="args">Аргументы события</param>
        [Trace]
        private void WsProxyOnNotAuthenticated(object sender, AuthErrorEventArgs args)
        {
            Logger.DebugFormat("NotAuthenticated event handled. Error: {0}, Reason: {1}", args.Error, args.Reason);

            // Only invalid credentials or a general exception, each with an error object, post a
            // close request that carries that error. Any other reason still produces the closed
            // notification below but leaves the session state alone.
            if (args.Error != null && (args.Reason == EAuthErrorReason.InvalidCredential || args.Reason == EAuthErrorReason.GeneralException))
            {
                NeedCloseSession(args.Error);
            }

            // A local copy is taken because _authenticateInfo is cleared at the end. Each argument
            // falls back to the not-available text when no info was stored, as when authentication
            // never succeeded.
            var authInfo = _authenticateInfo;
            var tokenInfo = (authInfo != null && authInfo.CredentialType == EClientCredentialType.Token && _lastSelectedTokenInfo != null) 
                                ? "TokenId=" + _lastSelectedTokenInfo.TokenId 
                                : null;

            var evargs = new SessionNotifyEventArgs(Messages.E_EAP_AGENT_ONSESSIONCLOSED, ESessionAction.Closed)
            {
                IconType = args.Error == null ? ToolTipIcon.Info : ToolTipIcon.Warning,
                Arg1 = authInfo != null ? authInfo.FullName : Messages.E_EAP_AGENT_NA,
                Arg2 = authInfo != null ? authInfo.CredentialTypeStr : Messages.E_EAP_AGENT_NA,
                Arg3 = authInfo != null ? authInfo.AccountSystemName : Messages.E_EAP_AGENT_NA,
                Arg4 = tokenInfo == null ? Messages.E_EAP_AGENT_NA : tokenInfo,
                Arg5 = args.Error != null ? args.Error.Message : Messages.E_EAP_AGENT_NA,
                Error = ExceptionHelper.GetExceptionMessage(args.Error)
            };

            OnSessionNotify.RaiseEventAsyncAndSafe(this, evargs);

            // Cleared after the notification, so from now on
            // IsNeedCloseSessionOnDeviceDisconnected returns false even while the session is still
            // Opened.
            _authenticateInfo = null;
        }

        /// <summary>
        /// Открытие сессии
        /// </summary>
        [Trace]
        private void OpenSession()
        {
            // Called only from MonitorImpl, with _openSessionLocker held. The steps are: mark
            // Opening, load the remembered credentials, let the open reason adjust or replace
            // them, authenticate by credential type, save the credentials, mark Opened. Every
            // failure ends in Closed: a cancellation raises no error and no notification, and
            // anything else passes the error and raises an OpenFailed notification.
            Session = ESessionState.Opeinig;
            SelectedCredentials selector = null;

            try
            {
                Logger.DebugFormat("\tNeedOpen: {0}", _needOpenSession);
                Logger.DebugFormat("\tReason: {0}", _needOpenSession.Reason);
                Logger.DebugFormat("\tArg: {0}", _needOpenSession.Arg);

                //// если надо авторизоваться по сохраненным учеткам
                var savedCredTypeString = Config.LastCredentialsType;
                // If reading the stored data fails, the stored value is wiped and the open
                // continues with an empty data string.
                var savedCredDataString = string.Empty;
                try
                {
                    savedCredDataString = Config.LastCredentialsData;
                }
                catch (Exception ex)
                {
                    Config.LastCredentialsData = null;
                    Logger.Warn("Can not use saved credentials", ex);
                }

                Logger.DebugFormat("\tRememberLastCredentials: {0}", Config.RememberLastCredentials);
                Logger.DebugFormat("\tLastCredentialsType: {0}", savedCredTypeString);
                Logger.DebugFormat("\tLastCredentialsData: {0}", savedCredDataString);

                // With RememberLastCredentials off, selector stays null and every reason starts
                // from scratch. LoadLastCredentials also returns null on any error.
                if (Config.RememberLastCredentials)
                {
                    selector = LoadLastCredentials(savedCredTypeString, savedCredDataString);
                }
                
                //если не надо авторизоваться, либо логин\пароль не получается восстановить, но запускаем форму
                switch (_needOpenSession.Reason)
                {
                    // ByUser always shows the dialog, passing the remembered credentials as its
                    // priority choice.
                    case EOpenSessionReason.ByUser:
                        UpdateCredentialsByUserTrigger(ref selector);
                        break;
                    case EOpenSessionReason.ByDeviceConnected:
                        // ByDeviceConnected works with the token id stored in
                        // _needOpenSession.Arg.
                        UpdateCredentialsByTokenTrigger(ref selector);
                        break;
                    case EOpenSessionReason.ByAppStart:
                        Logger.DebugFormat("Wait {0} msec because the reason is ByAppStart", _waitAfterAppStartBeforeOpenSession);
                        // The sleep blocks the monitor pass and holds _openSessionLocker for its
                        // whole length.
                        Thread.Sleep(_waitAfterAppStartBeforeOpenSession);
                        UpdateCredentialsByOtherTriggers(ref selector);
                        break;
                    case EOpenSessionReason.BySwitchOnline:
                        Logger.DebugFormat("Wait {0} msec because the reason is BySwitchOnline upon TAL will initialized", _waitAfterSwitchOnlineBeforeOpenSession);
                        Thread.Sleep(_waitAfterSwitchOnlineBeforeOpenSession);
                        UpdateCredentialsByOtherTriggers(ref selector);
                        break;
                    default: // EOpenSessionReason.Unknown
                        // Unknown, and any other reason, chooses credentials the same way as
                        // ByAppStart but without a delay.
                        UpdateCredentialsByOtherTriggers(ref selector);
                        break;
                }

                // Every branch above either leaves selector set or throws, so selector is never
                // null here.
                Logger.DebugFormat("Selected credentials: {0}", selector.CredentialType);

                try
                {
                    switch (selector.CredentialType)
                    {
                        case EClientCredentialType.Windows:
                            AuthenticateWindows();
                            break;

                        case EClientCredentialType.Token:
                            AuthenticateToken(selector);
                            break;

                        case EClientCredentialType.Password:
                            AuthenticatePassword(selector);
                            break;

                        case EClientCredentialType.Domain:
                            AuthenticateDomainPassword(selector);
                            break;
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Wrapping a cancelled operation in SessionCancelOperationException sends it
                    // to the cancel handler below, so it is reported as a cancellation rather than
                    // an open failure.
                    throw new SessionCancelOperationException(ex.Message);
                }

                // Saved only after Authenticate returned without an exception, so credentials that
                // failed are not remembered.
                if (Config.RememberLastCredentials)
                    SaveLastCredentials(selector);

                Session = ESessionState.Opened;
            }
            catch (SessionCancelOperationException ex)
            {
                // A cancel closes with wasCanceled set and the exception's CancelReason, raises no
                // OnSessionNotify and passes no open reason.
                SetSessionState(ESessionState.Closed, null, wasCanceled: true, cancelReason: ex.CancelReason);
            }
            catch (Exception ex)
            {
                Logger.Warn("Unable open session", ex);

                // Only one level is unwrapped: a MessageSecurityException with an inner exception
                // is replaced by that inner exception, both for the state event and for the
                // notification.
                if (ex is MessageSecurityException && ex.InnerException != null) ex = ex.InnerException;

                SetSessionState(ESessionState.Closed, ex, reason: _needOpenSession.Reason);

                // selector holds whatever was last loaded or chosen. It is null only when nothing
                // was loaded and the failure came before a choice was made, and then the
                // notification uses the unknown and no texts.
                var authType = selector == null ? Messages.E_EAP_AGENT_UNKNOWN : LocalizedEnumConverter.ConvertToString(selector.CredentialType);
                var authInfo = selector == null ? null : selector.GetCredentialsInfo();

                var evargs = new SessionNotifyEventArgs(Messages.E_EAP_AGENT_ONSESSIONOPENFAILED, ESessionAction.OpenFailed)
                {
                    IconType = ToolTipIcon.Warning,
                    Arg1 = ex.GetExceptionMessage(),
                    Arg2 = authType,
                    Arg3 = authInfo ?? Messages.E_EAP_AGENT_NO,
                    Error = ex.GetExceptionMessage()
                };

                OnSessionNotify.RaiseEventAsyncAndSafe(this, evargs);
            }
        }

        /// <summary>
        /// Tries to update credentials with same or preffered credentials but without password
        /// </summary>
        private void UpdateCredentialsByOtherTriggers(ref SelectedCredentials credentials)
        {
            // Without remembered credentials the choice goes like this. In a domain, domain
            // credentials are used unless a connected token has an authenticator and LogonPriority
            // says otherwise. Outside a domain, the single connected token is used if it has an
            // authenticator; otherwise the dialog decides. Example: outside a domain with two
            // tokens plugged in, Length is 2, so the dialog is shown even if both tokens have
            // authenticators.
            var connectedTokens = GetConnectedTokens();

            // if last credentials is NULL - we work first time
            // get credentials according to selected thumbprints type
            // if thumtprint does not selected - check what we connected to domain or not and return valid
            // if thumbprint selected - check it connected to computer
            // if not - perform authorization upon thumbprint selected by user
            if (credentials == null)
            {
                if (Helpers.IsCurrentUserInDomain())
                {
                    // do we have tokens in TAL?
                    if (connectedTokens.Any(t => t.HasAuthentificator.HasValue && t.HasAuthentificator.Value))
                    {
                        // logon
                        switch (Config.LogonPriority)
                        {
                            // A missing LogonPriority is treated like Windows.
                            // SelectedDomainCredentials is the class that LoadLastCredentials uses
                            // for saved Windows credentials.
                            case null:
                                credentials = new SelectedDomainCredentials();
                                break;

                            case ELogonPriority.Windows:
                                credentials = new SelectedDomainCredentials();
                                break;

                            case ELogonPriority.Token:
                                // Token priority still falls back to the dialog unless exactly one
                                // token is connected and that token has an authenticator. The Any
                                // check above counts tokens with an authenticator, while Length
                                // counts all connected tokens.
                                if (connectedTokens.Length == 1)
                                {
                                    var t = connectedTokens.First();
                                    if (t.HasAuthentificator.HasValue && t.HasAuthentificator.Value)
                                        {
                                        var tokenInfo = new TokenInfo
                                        {
                                            TokenId = t.TalToken.TokenId,
                                            ModelId = t.TalToken.ModelId,
                                            Label = t.TalToken.GetTokenLabel()
                                        };

                                        credentials = new SelectedTokenCredentials(tokenInfo);
                                    }
                                    else
                                    {
                                        credentials = GetCredentialTypeBySelector();
                                    }
                                }
                                else
                                {
                                    credentials = GetCredentialTypeBySelector();
                                }
                                break;

                            default: // ELogonPriority.Ask
                                // Ask, and any other priority, throws here, and OpenSession
                                // reports that as an open failure, not as a cancellation.
                                throw new NotImplementedException("Priority type is not supported");
                        }
                    }
                    else
                    {
                        // In a domain where no connected token carries an authenticator, domain
                        // credentials are chosen without asking.
                        credentials = new SelectedDomainCredentials();
                    }
                }
                else
                {
                    if (connectedTokens.Length == 1)
                    {
                        var t = connectedTokens.First();
                        if (t.HasAuthentificator.HasValue && t.HasAuthentificator.Value)
                        {
                            var tokenInfo = new TokenInfo
                            {
                                TokenId = t.TalToken.TokenId,
                                ModelId = t.TalToken.ModelId,
                                Label = t.TalToken.GetTokenLabel()
                            };

                            credentials = new SelectedTokenCredentials(tokenInfo);
                        }
                        else
                        {
                            credentials = GetCredentialTypeBySelector();
                        }
                    }
                    else
                    {
                            credentials = GetCredentialTypeBySelector();
                    }
                }
            }
            else
            {
                // With remembered credentials, Windows is kept only while the user is in a domain.
                // A remembered token must still be connected and have an authenticator. Password
                // is kept as loaded. Domain throws NotSupportedException, which OpenSession
                // reports as an open failure.
                switch (credentials.CredentialType)
                {
                    case EClientCredentialType.Windows:
                        // check we've connected to domain fist
                        if (Helpers.IsCurrentUserInDomain()) break;
                        // Outside a domain, a remembered Windows choice is replaced by whatever
                        // the dialog returns.
                        credentials = GetCredentialTypeBySelector();
                        break;

                    case EClientCredentialType.Token:
                        var token = credentials as SelectedTokenCredentials;
                        // Matched with the invariant culture, ignoring case. A missing token, or
                        // one without an authenticator, cancels the open instead of offering the
                        // dialog.
                        var connected = connectedTokens.FirstOrDefault(t => string.Equals(t.TokenId, token.Token.TokenId,
                            StringComparison.InvariantCultureIgnoreCase));

                        if (connected == null)
                        {
                            throw new SessionCancelOperationException(string.Format(Messages.SessionManager_TokenNotConnected, token.Token.TokenId));
                        }

                        if (!connected.HasAuthentificator.HasValue || !connected.HasAuthentificator.Value)
                        {
                            throw new SessionCancelOperationException(Messages.SessionManager_TokenDoesNotContainsAuth);
                        }

                        // TokenInfo is rebuilt from the connected token, so ModelId and Label come
                        // from the device rather than from the saved data.
                        var tokenInfo = new TokenInfo
                        {
                            TokenId = connected.TalToken.TokenId,
                            ModelId = connected.TalToken.ModelId,
                            Label = connected.TalToken.GetTokenLabel()
                        };

                        credentials = new SelectedTokenCredentials(tokenInfo);
                        break;

                    case EClientCredentialType.Domain:
                        throw new NotSupportedException();

                    case EClientCredentialType.Password:
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Tries to update credentials with same or preffered credentials but without password
        /// </summary>
        private void UpdateCredentialsByTokenTrigger(ref SelectedCredentials credentials)
        {
            // A token event opens only with the connected token. With remembered token
            // credentials, the device named by _needOpenSession.Arg must be connected, have an
            // authenticator and be the remembered token, or the open is cancelled. Example:
            // remembered token A and token B plugged in: B is found and has an authenticator, but
            // the ids differ, so the cancel names A.
            var connectedTokens = GetConnectedTokens();

            // if last credentials is token - check that it exists and connected
            if (credentials != null && credentials.CredentialType == EClientCredentialType.Token)
            {
                var connectedToken = connectedTokens.FirstOrDefault(t =>
                    string.Equals(t.TokenId, _needOpenSession.Arg, StringComparison.InvariantCultureIgnoreCase));

                if (connectedTokens == null || connectedToken == null)
                {
                    throw new SessionCancelOperationException(string.Format(Messages.SessionManager_TokenNotConnected, _needOpenSession.Arg));
                }

                if (!connectedToken.HasAuthentificator.HasValue || !connectedToken.HasAuthentificator.Value)
                {
                    throw new SessionCancelOperationException(Messages.SessionManager_TokenDoesNotContainsAuth);
                }

                var token = credentials as SelectedTokenCredentials;
                if (token == null)
                {
                    throw new Exception("Current credentials is not SelectedTokenCredentials");
                }

                // This comparison uses the current culture, while the lookup above used the
                // invariant culture; both ignore case.
                if (string.Equals(_needOpenSession.Arg, token.Token.TokenId, StringComparison.CurrentCultureIgnoreCase))
                {
                    var tokenInfo = new TokenInfo
                    {
                        TokenId = token.Token.TokenId,
                        ModelId = token.Token.ModelId,
                        Label = token.Token.Label
                    };

                    // Unlike the other triggers, this copies the label from the remembered
                    // credentials rather than reading it from the device.
                    credentials = new SelectedTokenCredentials(tokenInfo);
                }
                else
                {
                    throw new SessionCancelOperationException(string.Format(Messages.SessionManager_TokenNotConnected, token.Token.TokenId));
                }
            }
            else
            {
                //// otherwise lets use first avaliable
                if (connectedTokens.Length == 1)
                {
                    // With exactly one connected token, the requested id in Arg is not consulted,
                    // and the open is cancelled when that token's HasAuthentificator is false or
                    // null. With zero or several tokens, the dialog decides. This branch is taken
                    // whenever the remembered credentials are missing or are not token
                    // credentials.
                    var t = connectedTokens.FirstOrDefault(tok => tok.HasAuthentificator == true);

                    if (t == null)
                    {
                        throw new SessionCancelOperationException(Messages.SessionManager_TokenDoesNotContainsAuth);
                    }

                    var tokenInfo = new TokenInfo
                    {
                        TokenId = t.TalToken.TokenId,
                        ModelId = t.TalToken.ModelId,
                        Label = t.TalToken.GetTokenLabel()
                    };

                    credentials = new SelectedTokenCredentials(tokenInfo);
                }
                else
                {
                    credentials = GetCredentialTypeBySelector();
                }
            }
        }

        /// <summary>
        /// Tries to update credentials with same credentials type but without password
        /// </summary>
        private void UpdateCredentialsByUserTrigger(ref SelectedCredentials credentials)
        {
            // The dialog is always shown, and the remembered credentials, possibly null, are
            // passed to it as PriorityCredentials.
            credentials = GetCredentialTypeBySelector(credentials);
        }

        private SelectedCredentials LoadLastCredentials(string savedCredTypeString, string savedCredDataString)
        {
            // пытаемся раскодировать учетные данные из конфига
            SelectedCredentials selector = null;
            // Any problem is logged and turns into a null result, so OpenSession proceeds as if
            // nothing was remembered. That covers an empty type string, a type name that does not
            // parse, and an Unpack failure. Parsing is case-sensitive: "Token" parses but "token"
            // does not, and a parsed value outside the four handled types reaches the default
            // branch.
            try
            {
                string savedCredTypeStr = savedCredTypeString;
                string savedCredDataStr = savedCredDataString;

                Logger.DebugFormat("LastCredentialsType string from config: '{0}'", savedCredTypeStr);
                Logger.DebugFormat("LastCredentialsData string from config: '{0}'", savedCredDataStr);

                if (string.IsNullOrEmpty(savedCredTypeStr))
                {
                    throw new Exception(Messages.SessionManager_LastCredentialsConfigError);
                }

                EClientCredentialType savedCredType;

                if (!Enum.TryParse(savedCredTypeStr, false, out savedCredType))
                {
                    throw new Exception(Messages.SessionManager_LastCredentialsConfigRecognizeError);
                }

                switch (savedCredType)
                {
                    case EClientCredentialType.Windows:
                        // Windows is stored with SelectedDomainCredentials and Domain with
                        // SelectedDomainPasswordCredentials. These names round-trip only because
                        // SaveLastCredentials writes the type with ToString.
                        selector = SelectedDomainCredentials.Unpack(savedCredDataStr);
                        break;

                    case EClientCredentialType.Token:
                        selector = SelectedTokenCredentials.Unpack(savedCredDataStr);
                        break;

                    case EClientCredentialType.Password:
                        selector = SelectedPasswordCredentials.Unpack(savedCredDataStr);
                        break;

                    case EClientCredentialType.Domain:
                        selector = SelectedDomainPasswordCredentials.Unpack(savedCredDataStr);
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return selector;
        }

        /// <summary>
        /// Saves last performed credentials
        /// </summary>
        [Trace]
        private void SaveLastCredentials(SelectedCredentials credentials)
        {
            // Writes only when the credentials report CanSave. The type string is always written,
            // but the data is written only when Pack returns non-null, so a null Pack leaves the
            // data from an earlier save paired with the new type.
            SYRERIX.Common.Helpers.CheckNull(credentials, "credentials");

            if (credentials.CanSave)
            {
                var type = credentials.CredentialType;
                var typeString = type.ToString();
                var dataString = credentials.Pack();

                Config.LastCredentialsType = typeString;

                if (dataString != null)
                    Config.LastCredentialsData = dataString;

                Logger.DebugFormat("LastCredentials saved to config");
            }
        }

        /// <summary>
        /// Returns a snapshot array of the dispatcher tokens whose HasTalObject is set. ToArray
        /// never returns null, and callers rely on its Length for the exactly-one-token rules.
        /// </summary>
        private MetaToken[] GetConnectedTokens()
        {
            //// токены подключенные к моему компьютеру
            // get connected tokens
            var connectedTokens = CurrentContext.EventDispatcher.Tokens.Where(t => t.HasTalObject).ToArray();
            Logger.DebugFormat("There are {0} connected tokens", connectedTokens.Length);
            return connectedTokens;
        }

        /// <summary>
        /// Gets dialog with credentials picker
        /// </summary>
        private SelectedCredentials GetCredentialTypeBySelector(SelectedCredentials priorityCredentials = null)
            {
            // Shows the shared dialog with the given priority choice. A null selection after it
            // returns is thrown as a plain exception, which OpenSession reports as an open
            // failure, while a non-OK dialog result throws the cancel exception inside
            // ShowCredentialDialog.
            _credentialSelector.PriorityCredentials = priorityCredentials;
            ShowCredentialDialog(_credentialSelector);

            if (_credentialSelector.SelectedCredentials == null)
            {
                throw new Exception(Messages.SessionManager_SelectedCredentialNull);
            }

            Logger.DebugFormat("SelectedCredentials is {0}", _credentialSelector.SelectedCredentials.CredentialType);
            return _credentialSelector.SelectedCredentials;
            }

        /// <summary>
        /// Perform authentication by password
        /// </summary>
        [Trace]
        private void AuthenticatePassword(SelectedCredentials selector)
            {
            // A failed cast throws a plain exception and is reported as an open failure. The pair
            // is stored before Authenticate, so GetLastUsernameAndPassword, the callback given to
            // the WsClient, returns this attempt's credentials.
            var pc = selector as SelectedPasswordCredentials;

            if (pc == null)
                throw new Exception("Can't cast current credentials to SelectedPasswordCredentials");

            _lastpPasswordCredentials = pc.PasswordCredentials;
            CurrentContext.WsProxy.Authenticate(EClientCredentialType.Password);
        }

        /// <summary>
        /// Perform authentication by token
        /// </summary>
        [Trace]
        private void AuthenticateToken(SelectedCredentials selector)
        {
            var tc = selector as SelectedTokenCredentials;
            if (tc == null)
                throw new Exception("Can not cast current credentials to SelectedTokenCredentials");

            // Stored before Authenticate for the GetSelectedToken callback. It is never cleared
            // afterwards, and the notifications and IsNeedCloseSessionOnDeviceDisconnected read
            // it.
            _lastSelectedTokenInfo = tc.Token;
            CurrentContext.WsProxy.Authenticate(EClientCredentialType.Token);
        }

        /// <summary>
        /// Perform authentication by windows
        /// </summary>
        [Trace]
        private static void AuthenticateWindows()
        {
            // Nothing is stored for Windows credentials, so the token and password fields keep the
            // values of earlier attempts.
            CurrentContext.WsProxy.Authenticate(EClientCredentialType.Windows);
            }

        /// <summary>
        /// Perform authentication by windows password
        /// </summary>
        [Trace]
        private void AuthenticateDomainPassword(SelectedCredentials selector)
            {
            var pc = selector as SelectedDomainPasswordCredentials;
            
            if (pc == null)
                throw new Exception("Can't cast current credentials to SelectedDomainPasswordCredentials");

            // Shares _lastpPasswordCredentials with the Password path. GetLastUsernameAndPassword
            // ignores its type argument, so both types get the same stored pair.
            _lastpPasswordCredentials = pc.PasswordCredentials;
            CurrentContext.WsProxy.Authenticate(EClientCredentialType.Domain);
        }

        /// <summary>
        /// Shows dialog with credentials selection
        /// </summary>
        /// <param name="selector">Control with parameters</param>
        private void ShowCredentialDialog(CredentialSelectorDialog selector)
        {
            // MainWindowHandle is cast with as, so a value that is not a Control gives null as the
            // invoke target. OnAuthDialogStateChanged gets true before the dialog is shown.
            var c = _settings.MainWindowHandle as Control;
            OnAuthDialogStateChanged.RaiseEventSyncAndSafe(this, new AuthDialogStateEventArgs(true));

            Helpers.InvokeAsync(c, () =>
            {
                var dialogResult = selector.ShowDialog(_settings.MainWindowHandle);
                // The false notification comes from inside the invoked action once ShowDialog
                // returns, whatever the dialog result.
                OnAuthDialogStateChanged.RaiseEventSyncAndSafe(this, new AuthDialogStateEventArgs(false));

                // Any result other than OK throws SessionCancelOperationException, which
                // OpenSession handles as a cancellation when it reaches it.
                // GetCredentialTypeBySelector reads SelectedCredentials right after this method
                // returns.
                if (dialogResult != DialogResult.OK)
                {
                    throw new SessionCancelOperationException();
                }
            });
        }

        /// <summary>
        /// Закрытие сессии
        /// </summary>
        /// <param name="error">Ошибка, которая произошла (если есть)</param>
        [Trace]
        private void CloseSession(Exception error)
        {
            // Always ends in Closed: a failing CancelAuthentication is logged and swallowed. The
            // caller's error is passed on: null for user requests and for the offline close, and
            // the proxy's error for rejected credentials. _authenticateInfo is not reset here, so
            // the Closed event may still carry the old AuthInfo unless the NotAuthenticated
            // handler has already cleared it.
            Session = ESessionState.Closing;

            try
            {
                if (CurrentContext.WsProxy.IsAuthenticated)
                {
                    CurrentContext.WsProxy.CancelAuthentication();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to cancel proxy authentication", ex);
            }

            SetSessionState(ESessionState.Closed, error);
        }

        /// <summary>
        /// Проверяет возможность делать операции с сессией в зависимости от текущего подключения
        /// </summary>
        /// <param name="state">Состониия подключений клиента</param>
        /// <returns>Сострояние подключения</returns>
        [Trace]
        private bool IsStateAvaliableForSession(StateInfo state)
        {
            // True only when the state exists, the service connection is Yes, the service status
            // is Running and the server connection is Yes. Example: a Running, connected service
            // with the server at No gives false, so MonitorImpl treats the state as unavailable
            // and may close an open session.
            if (state != null && state.ConnectedToService == EConnectionState.Yes && state.ServiceStatus != null &&
                state.ServiceStatus.Value == EComponentStatus.Running)
            {
                return state.ConnectedToServer == EConnectionState.Yes;
            }

            return false;
        }

        /// <summary>
        /// Универсальный метод делегирования выбора токена в AHTL. Сделано так, чтобы сразу отделить сессионный менеджер и AHTL
        /// </summary>
        /// <returns>Информация о выбранном токене</returns>
        [Trace]
        private TokenInfo GetSelectedToken()
        {
            // Returns the token from the last AuthenticateToken call, or null if there has been
            // none; closing the session does not clear it.
            return _lastSelectedTokenInfo;
        }

        /// <summary>
        /// Метод делегирования AHTL для получения последней введенной пары логин\пароль
        /// </summary>
        [Trace]
        private PasswordCredentials GetLastUsernameAndPassword(EClientCredentialType clientCredentialType)
        {
            // The credential type argument is not consulted: the last Password or Domain pair is
            // returned, or null before either path was used.
            return _lastpPasswordCredentials;
        }

        #endregion
        #region CACHED CONFIGURAITON SETTINGS METHODS

        private void CacheConfigSettings()
        {
            _closeSessionOnDeviceDisconnected = Config.CloseSessionOnDeviceDisconnected;
            _closeSessionOnSwitchOffline = Config.CloseSessionOnSwitchOffline;
            _openSessionOnDeviceConnected = Config.OpenSessionOnDeviceConnected;
            _openSessionOnSwitchOnline = Config.OpenSessionOnSwitchOnline;
            _waitAfterAppStartBeforeOpenSession = Config.WaitAfterAppStartBeforeOpenSession;
            _waitAfterSwitchOnlineBeforeOpenSession = Config.WaitAfterSwitchOnlineBeforeOpenSession;
        }

        #endregion

        #region EventDispatcher event delegate

        [Trace]
        private void EventDispatcherOnConnectedDisconnected(object sender, ConnectedDisconnectedEventArgs args)
            {
            // connected is always true, so the test below reduces to args.Connected; disconnect
            // events do nothing in this handler.
            var connected = true;
            
            try
            {
                if (args == null)
                {
                    Logger.Warn("args is null. Do nothing, there is a bug in code");
                    return;
                }

                Logger.Debug(args);

                //// если токен появился
                if (args.Connected && args.Connected == connected)
                    {
                    TryOpenSessionOnDeviceConnected(args);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure here does not propagate
                // back into the EventDispatcher.
                Logger.Error(ex);
            }
        }

        [Trace]
        private void TryOpenSessionOnDeviceConnected(ConnectedDisconnectedEventArgs args)
        {
            if (!_openSessionOnDeviceConnected)
            {
                Logger.Debug("_openSessionOnDeviceConnected is false. Skip");
                return;
            }

            Logger.DebugFormat("Token Connected. TokenId: {0}", args.TokenId);

            // A token connected while a session is not Closed is ignored, not queued.
            // NeedOpenSessionImpl repeats this check under the lock.
            if (Session != ESessionState.Closed)
                {
                Logger.Debug("Session is not closed. Do nothing");
                    return;
                }

            NeedOpenSession(args.TokenId);
        }

        #endregion
        #region UpdateNotification method

        private static void DoWithoutUpdateNotification(Action action)
        {
            // The flag is set to false in finally rather than restored to its earlier value, so a
            // nested call, or an earlier true setting, is overwritten when the action ends.
            CurrentContext.UpdateManager.DisableUpdateNotification = true;

            try
            {
                action();
            }
            finally
            {
                CurrentContext.UpdateManager.DisableUpdateNotification = false;
            }
        }

        #endregion
        }
    }
