/*
 * Runs every token-inventory action for the client UI through one queue, which a long-running
 * background task empties one command at a time. Public methods, timer ticks, card insert and
 * remove notifications, session unlocks and command extensions all build IClientCommand objects
 * and pass them to AddNewCommand, which drops duplicates. CommandsMonitorProc takes one command
 * per half-second poll, and ExecuteCommand dispatches on its code. A refresh reconciles the shared
 * _tokens list first with the TAL auditor and then with the server auditor, and then calls the
 * extensions' add, sync, enroll and assign hooks. Access to _tokens is guarded by locking the list
 * itself, and results reach the UI only through events raised via Helpers.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Win32;

using SYRERIX.Common;
using SYRERIX.Common.DeviceDetection;
using SYRERIX.Common.Tracing;

using MelmeLin.Admin.Interfaces.Entities;

using MelmeLin.Client.Interfaces;

using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Client.UI.Extensibility.TokenInventory;
using MelmeLin.Client.UI.Extensibility.TokenInventory.Auditors;
using MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;

using MelmeLin.Client.UI.TokenInventory.Auditor;

using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.UI;
using MelmeLin.Common.UserStoreSyncStubs;

using MelmeLin.Transport;
using MelmeLin.Transport.STS.Proxies;

using MelmeLin.CryptoCore;

using MelmeLin.Client.ControlRemoteClient;

using Helpers = MelmeLin.Common.Helpers;
using SessionManager = MelmeLin.Client.UI.Extensibility.SessionManager;
using StateManager = MelmeLin.Client.UI.Extensibility.StateManager;

#endregion

using log4net;

namespace MelmeLin.Client.UI.TokenInventory.EventDispatcher
{
    /// <summary>
    /// Event dispatcher class
    /// </summary>
    public sealed class EventDispatcher : IEventDispatcher
    {
        #region members

        /// <summary>
        /// Holds the client, the managers, the window and the feature switches. The constructor
        /// checks it for null, and it is read again for the session-unlock and timer flags and for
        /// the window that hosts authentication.
        /// </summary>
        private readonly IEventDispatcherConfig _config;
        /// <summary>
        /// One logger shared by all instances, named after the class's short name.
        /// </summary>
        static readonly ILog logger = LogManager.GetLogger(typeof (EventDispatcher).Name);

        /// <summary>
        /// Detector obtained in InitializeDeviceDetectorEvent. GetTalTokensInfo detaches its card
        /// handlers for the length of each TAL refresh and attaches them again afterwards.
        /// </summary>
        DeviceDetector _deviceDetector;

        /// <summary>
        /// Stays null when the config disables the timer. RefreshClientSettings and the extension
        /// timer handler check for null before they use it.
        /// </summary>
        TwoPeriodicExecutor _periodicExecutor;
        /// <summary>
        /// Copy of the config timer flag, taken in InitializeTimerEvent.
        /// </summary>
        bool _timerEnabled;

        /// <summary>
        /// Built by LoadCommandExtensions from the one extension returned by the extension manager.
        /// That entry may be null, which is why most loops here filter nulls out.
        /// </summary>
        IClientSTSCommandExecuterExtension[] _commandExtensions;

        /// <summary>
        /// Gates refresh work. It is false until AppStart or ResumeMonitoring runs. While it is
        /// false, TimerEvent queues nothing and ExecuteCommand discards any refresh it dequeues.
        /// </summary>
        bool _enableMonitoring;

        /// <summary>
        /// Timer periods in milliseconds, computed from the profile's seconds settings by
        /// RefreshClientSettings. They keep their field default until that method first succeeds.
        /// </summary>
        int _normalTimerWaitPeriod;
        int _fastTimerWaitPeriod;

        /// <summary>
        /// Pending commands, locked on itself by both AddNewCommand and the monitor loop.
        /// AddNewCommand keeps at most one entry per code and token id, and at most one refresh and
        /// one close-session overall.
        /// </summary>
        private readonly Queue<IClientCommand> _queue = new Queue<IClientCommand>();

        /// <summary>
        /// Cancelled only by the finalizer, which ends the monitor loop.
        /// </summary>
        private readonly CancellationTokenSource _taskCancellation = new CancellationTokenSource();

        /// <summary>
        /// Packed tokens list
        /// </summary>
        private readonly List<MetaToken> _tokens = new List<MetaToken>();

        /// <summary>
        /// Replaced on each RefreshClientSettings call and reset to the default when getting the
        /// profile fails. It is passed to the extensions with every token callback.
        /// </summary>
        ClientSettings _clientSettings = ClientSettings.DefaultClientSettings;

        /// <summary>
        /// Created by the constructor and shared with the TAL auditor, the authentication helper
        /// and the extensions.
        /// </summary>
        readonly ITokenService _tokenService;

        /// <summary>
        /// Same instance goes to the TAL auditor, to GetAuthenticatorInfo calls and to the
        /// extensions. GetUserStoreMetaToken also tests it for ICryptoService2.
        /// </summary>
        readonly ICryptoService _cryptoService;

        /// <summary>
        /// The TAL auditor reports locally attached tokens with their added and removed sets. The
        /// server auditor reports what the server knows, through the client manager.
        /// </summary>
        readonly TALTokenAuditor _talAuditor;
        readonly ServerTokenAuditor _serverAuditor;

        /// <summary>
        /// Set on session lock and cleared on unlock. While it is set, the monitor loop keeps
        /// sleeping and queued commands wait.
        /// </summary>
        bool _sessionLocked;

        private ControlClient _controlClient;
        private IClientManager _clientManager;
        private readonly IExtensionManager _extensionManager;
        /// <summary>
        /// The command the monitor loop is running, or null between commands. AddNewCommand reads
        /// it so that it can skip a duplicate of the running command.
        /// </summary>
        private IClientCommand _currentExecutingCommand;

        /// <summary>
        /// Extension attached event
        /// </summary>
        public event EventHandler<ExtensionInfoEventArgs> OnExtensionInfo; 

        /// <summary>
        /// TalAuditor update token event
        /// </summary>
        public event EventHandler<TokensEventArgs> OnUpdateTokens;

        /// <summary>
        /// Notify listeners about background action, such as token auditor activity
        /// </summary>
        public event EventHandler OnBackgroundActionStarted;

        /// <summary>
        /// Notify listeners about background action, such as token auditor activity, completed
        /// </summary>
        public event EventHandler OnBackgroundActionStopped;

        /// <summary>
        /// Raised synchronously before and after each refresh that passes the monitoring check. The
        /// stop event fires even when the refresh throws.
        /// </summary>
        public event EventHandler OnRefreshStarted;

        public event EventHandler OnRefreshStopped;

        /// <summary>
        /// Raised, together with an error balloon, when the TAL auditor refresh throws.
        /// OnTalRefreshSuccess is raised when it completes.
        /// </summary>
        public event EventHandler<TextEventArgs> OnTalRefreshError;

        public event EventHandler OnTalRefreshSuccess;

        /// <summary>
        /// Carries either the update info from the control client or the exception that getting it
        /// raised.
        /// </summary>
        public event EventHandler<UpdateInfoEventArgs> OnManualUpdateClient;

        /// <summary>
        /// Raised synchronously before a manual update check starts. OnUpdateError follows if the
        /// check throws.
        /// </summary>
        public event EventHandler OnManualUpdateClientCheckStarted;

        public event EventHandler<UpdateInfoEventArgs> OnUpdateReady;

        public event EventHandler<ExceptionEventArgs> OnUpdateError;

        public event EventHandler OnNoUpdates;

        /// <summary>
        /// Raised once for each connected or disconnected token, with its label, id, model and
        /// whether the server knows it.
        /// </summary>
        public event EventHandler<ConnectedDisconnectedEventArgs> OnConnectedDisconnected;

        #endregion

        #region Constructors

        /// <summary>
        /// Checks the config, then builds the token and crypto services and both auditors, wires up
        /// the extensions, and hooks the session, timer and device sources. The monitor task starts
        /// last, so the first command it dequeues already sees the loaded extensions and all
        /// subscriptions.
        /// </summary>
        public EventDispatcher(IEventDispatcherConfig config)
        {
            // Check input parameters
            SYRERIX.Common.Helpers.CheckNull(config, "Config");
            // A null member makes CheckNull throw before any service or subscription exists.
            SYRERIX.Common.Helpers.CheckNull(config.Client, "Client");
            SYRERIX.Common.Helpers.CheckNull(config.ClientManager, "ClientManager");
            SYRERIX.Common.Helpers.CheckNull(config.ExtensionManager, "ExtensionManager");
            SYRERIX.Common.Helpers.CheckNull(config.Window, "Main window handle");

            _config = config;

            _controlClient = config.Client;
            _clientManager = config.ClientManager;
            _extensionManager = config.ExtensionManager;

            _tokenService = new TokenService();
            logger.Debug("TokenService created ok..");

            _cryptoService = new CryptoService();
            logger.Debug("CryptoService created ok..");

            // Both auditors work on the same token and crypto service instances that the
            // extensions receive later.
            _talAuditor = new TALTokenAuditor(_tokenService, _cryptoService);
            logger.Debug("TALTokenAuditor created ok..");

            _serverAuditor = new ServerTokenAuditor(_clientManager);
            logger.Debug("ServerTokenAuditor created ok..");

            // Invalid tokens found by the TAL auditor reach the UI as warning balloons, through
            // TalAuditorOnInvalidToken.
            _talAuditor.OnInvalidToken += TalAuditorOnInvalidToken;

            // Runs before the event sources are hooked up. Timer, card and session events queue
            // commands whose execution loops over _commandExtensions.
            LoadCommandExtensions(config.Window);

            InitializeSessionEvent();
            InitializeTimerEvent();
            InitializeDeviceDetectorEvent();

            logger.DebugFormat("Starting commands monitor");
            StartCommandsMonitorProc();
            logger.DebugFormat("Monitor started");
        }

        #endregion

        #region Events

        #region CommandExtensions Events Handling Methods

        private void TalAuditorOnInvalidToken(object sender, TextEventArgs e)
        {
            // Passes the auditor's text on as a warning balloon, raised asynchronously so the
            // auditor is not blocked.
            Helpers.RaiseEventAsyncAndSafe(
                OnExtensionInfo,
                this,
                new ExtensionInfoEventArgs()
                {
                    Text = e.Text,
                    Icon = ToolTipIcon.Warning,
                });
        }

        #endregion

        #region Public Commands Invoke Section
        
        [Trace(Exclude = true)]
        public void Refresh(bool turnOffLinkedTokens = false)
        {
            // Clears Linked on every stored token before the refresh runs.
            // SyncronizeWithServerCollection sets it again for tokens the server still reports.
            if (turnOffLinkedTokens)
            {
                lock (_tokens)
                {
                    foreach (MetaToken t in _tokens)
                    {
                        t.Linked = false;
                    }
                }
            }
            // Only queued, so a refresh already waiting in the queue absorbs this call.
            AddNewCommand(new ClientCommand(ECommandSource.UiCall, "CODE_REFRESH"));
        }

        [Trace(Exclude = true)]
        public void ManualRefresh()
        {
            // The ManualRefresh source makes an execution failure show explicitly, just as UiCall
            // does.
            AddNewCommand(new ClientCommand(ECommandSource.ManualRefresh, "CODE_REFRESH"));
        }

        [Trace(Exclude = true)]
        public void AddCommand(string code, string tokenId, object arg)
        {
            // The arg value becomes the command's reason. RunDoCommand later ignores commands
            // whose token id is null.
            AddCommand(ECommandSource.UiCall, code, tokenId, arg);
        }

        [Trace(Exclude = true)]
        public void CloseSession()
        {
            // Dropped if another close-session command is already waiting in the queue.
            AddNewCommand(new ClientCommand(ECommandSource.UiCall, "CODE_CLOSESESSION"));
        }

        [Trace(Exclude = true)]
        public void ResumeMonitoring()
        {
            // Only the flag changes. Commands already queued stay queued, and any refresh dequeued
            // while the flag is false is discarded.
            _enableMonitoring = true;
        }

        [Trace(Exclude = true)]
        public void SuspendMonitoring()
        {
            _enableMonitoring = false;
        }

        [Trace(Exclude = true)]
        public void AppStart()
        {
            // Monitoring is switched on before the first refresh is queued, so ExecuteCommand does
            // not discard that refresh.
            _enableMonitoring = true;
            AddNewCommand(new ClientCommand(ECommandSource.AppStart, "CODE_REFRESH"));

            bool openSessionOnAppStart = Config.OpenSessionOnAppStart;

            logger.DebugFormat("OpenSessionOnAppStart is {0}", openSessionOnAppStart);
            if (openSessionOnAppStart)
            {
                // The session manager may not exist yet. The thread waits one half second, and if
                // the manager is still missing it throws.
                if (CurrentContext.SessionManager == null)
                {
                    logger.Debug("Session manager is not initialized yet. Wait");
                    Thread.Sleep(500); //Wait for session mrg
                }
                if (CurrentContext.SessionManager != null)
                {
                    CurrentContext.SessionManager.NeedOpenSession(SessionManager.EOpenSessionReason.ByAppStart);
                    logger.Debug("NeedOpenSession called");
                }
                else
                {
                    throw new Exception("SessionManager is not initialized yet. There is a bug in programm code");
                }
            }
        }

        [Trace(Exclude = true)]
        public void ManualUpdateClient()
        {
            // Runs on the monitor thread, which calls the control client and reports the result
            // through OnManualUpdateClient.
            AddNewCommand(new ClientCommand(ECommandSource.UiCall, "CODE_MANUAL_UPDATE_CLIENT"));
        }

        [Trace]
        public void DoManualUpdateCheck()
        {
            // The check itself runs later on the monitor thread, between other queued commands.
            AddNewCommand(new ClientCommand(ECommandSource.UiCall, "CODE_MANUAL_UPDATE_CHECK"));
        }

        [Trace]
        public void DoRegularUpdateCheck()
        {
            // Failures of this check are only logged when it runs.
            AddNewCommand(new ClientCommand(ECommandSource.UiCall, "CODE_REGULAR_UPDATE_CHECK"));
        }

        /// <summary>
        /// ExecuteRefresh sets this to false when a token whose removal closes the session
        /// disconnects. Each refresh reads it once to choose between offline-only handling and
        /// server reconciliation.
        /// </summary>
        public bool ConnectedToServer { get; set; }

        #endregion

        #region Exported Property and Methods section

        /// <summary>
        /// Packed token list
        /// </summary>
        [Trace(Exclude = true)]
        public MetaToken[] Tokens
        {
            // Returns a sorted snapshot, so callers can iterate without holding the token lock.
            // For example, tokens that the comparer orders A, B, C come back as C, B, A.
            get
            {
                MetaToken[] result;

                lock (_tokens)
                {
                    List<MetaToken> list = _tokens.ToList();
                    list.Sort(MetaTokenComparator.CompareTokens);
                    list.Reverse(); //get descending order
                    result = list.ToArray();
                }

                return result;
            }
        }

        [Trace(Exclude = true)]
        public IClientCommand CurrentExecutingCommand
        {
            // Read without a lock, so the value can change right after it is returned.
            get { return _currentExecutingCommand; }
        }

        #endregion

        #endregion

        #region Command extension event handlers

        [Trace]
        void ExtensionOnOnTokenUpdate(object sender, TokenUpdateEventArgs tokenUpdateEventArgs)
        {
            TokenUpdateEventArgs e = tokenUpdateEventArgs;
            // Swaps the stored token with the same id in place, so list order is kept. An unknown
            // id changes nothing, but the update event is raised anyway.
            lock (_tokens)
            {
                // This id match is exact and case-sensitive, unlike most token lookups in this
                // class.
                MetaToken token = _tokens.FirstOrDefault(t => t.TokenId == e.Token.TokenId);
                if (token != null)
                {
                    int index = _tokens.IndexOf(token);
                    _tokens[index] = e.Token;
                }

                Helpers.RaiseEventAsyncAndSafe(
                    OnUpdateTokens,
                    this,
                    new TokensEventArgs(_tokens));
            }
        }

        [Trace]
        void ExtensionOnOnAddCommand(object sender, CommandEventArgs args)
        {
            // The handler's own name is passed as the reason, so a logged command shows that it
            // came from an extension.
            AddCommand(args.Source, args.Code, args.TokenId, "ExtensionOnOnAddCommand", args.CorrelationId, args.CheckUserSession);
        }

        void ExtensionOnOnSetTimerRefreshSettings(object sender, TimerSettingsEventArgs eventArgs)
        {
            // With the timer disabled there is no executor, and the request is ignored.
            if (_periodicExecutor == null)
                return;

            // Applies the current periods first, then picks fast or normal mode as the extension
            // asked, then resumes the executor.
            _periodicExecutor.Reconfigure(new TwoPeriodicExecutorSettings(){Interval = _normalTimerWaitPeriod, FastInterval = _fastTimerWaitPeriod});
            _periodicExecutor.SwitchMode(eventArgs.MustChangeFast ? PeriodicMode.Fast : PeriodicMode.Normal);
            _periodicExecutor.Resume();
        }

        void ExtensionOnOnRefreshTokens(object sender, EventArgs eventArgs)
        {
            // Goes through the queue with the UiCall source, like any UI refresh.
            Refresh(); 
        }
        #endregion

        #region Main command proc

        private void StartCommandsMonitorProc()
        {
            // LongRunning asks for a dedicated thread instead of a pool thread, since this loop
            // never returns until it is cancelled.
            Task.Factory.StartNew(CommandsMonitorProc, _taskCancellation.Token, TaskCreationOptions.LongRunning, TaskScheduler.Current);
        }

        void CommandsMonitorProc()
        {
            // Names the thread only when it has no name, because a thread's name can be set only
            // once.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                Thread.CurrentThread.Name = "EventDispatcher";

            try
            {
                while (true)
                {
                    // Cancellation from the finalizer is the only exception meant to leave the
                    // loop this way.
                    _taskCancellation.Token.ThrowIfCancellationRequested();

                    // The loop polls every 500 ms, so a newly queued command waits up to half a
                    // second and at most one command starts per poll.
                    Thread.Sleep(500);

                    // While the session is locked, commands collect in the queue, already
                    // deduplicated, and run after unlock.
                    if (_sessionLocked)
                        continue;

                    IClientCommand commandToExecute;
                    // The queue lock is held only for the dequeue, so other threads can keep
                    // queuing while a command runs.
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                            continue;

                        commandToExecute = _queue.Dequeue();
                        logger.Debug("New command dequeued..");
                    }
                    if (commandToExecute == null)
                    {
                        logger.DebugFormat("New command is null");
                        continue;
                    }

                    // Set before execution so that AddNewCommand can see which command is running.
                    _currentExecutingCommand = commandToExecute;
                    try
                    {
                        try
                        {
                            ExecuteCommand(commandToExecute);
                        }
                        catch (Exception ex)
                        {
                            logger.DebugFormat("Executing command failed with exception: {0}", ex.Message);

                            // Errors from UI calls and manual refreshes are shown explicitly.
                            // Errors from the timer, the device detector, app start, session
                            // unlock and extensions carry no such flag.
                            bool explicityShow = commandToExecute.Source == ECommandSource.UiCall ||
                                                    commandToExecute.Source == ECommandSource.ManualRefresh;

                            Helpers.RaiseEventAsyncAndSafe(
                                OnExtensionInfo,
                                this,
                                new ExtensionInfoEventArgs
                                    {
                                        Text = Messages.E_EAP_AGENT_ONCOMMAND_EXECUTION_ERROR,
                                        Icon = ToolTipIcon.Error,
                                        Ex = ex,
                                        ExplicityShow = explicityShow
                                    });
                        }
                    }
                    finally
                    {
                        // Cleared even after a failure, so later commands with the same code and
                        // token are not rejected as running.
                        _currentExecutingCommand = null;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                logger.Debug("Cancellation token was activated. Finishing CommandsMonitorProc...");
            }
            catch (Exception ex)
            {
                // Any other exception ends the loop for good. Nothing here restarts it, so queued
                // commands are not executed afterwards.
                logger.ErrorFormat("monitor stopped because of the unexpected exception: {0}", ex);
                Helpers.RaiseEventAsyncAndSafe(
                    OnExtensionInfo,
                    this,
                    new ExtensionInfoEventArgs
                        {
                            Text = Messages.E_EAP_AGENT_ONMONITOR_ERROR,
                            Icon = ToolTipIcon.Error,
                            Ex = ex
                        });
            }
        }

        /// <summary>
        /// Dispatches on the command code: refresh, close session, manual update info, manual and
        /// regular update checks. Any other code is treated as an extension command for the
        /// command's token.
        /// </summary>
        void ExecuteCommand(IClientCommand command)
        {
            SYRERIX.Common.Helpers.CheckNull(command, "Command");
            logger.DebugFormat("Processing the command: {0}", command);

            if (command.Code == "CODE_REFRESH")
            {
                logger.DebugFormat("Refresh command detected");

                // A refresh dequeued while monitoring is off is dropped, not queued again.
                if (!_enableMonitoring)
                {
                    logger.Debug("Skip refresh command because EnableMonitoring == false");                    
                    return;
                }

                // Raised synchronously so listeners have handled the start before any
                // reconciliation begins.
                Helpers.RaiseEventSyncAndSafe(OnRefreshStarted, this);
                logger.DebugFormat("OnRefreshStarted raised");

                try
                {
                    ExecuteRefresh(command.Source);
                }
                finally
                {
                    // Resumes the periodic executor after a timer refresh, whether the refresh
                    // returned or threw.
                    if (command.Source == ECommandSource.Timer)
                        _periodicExecutor.Resume();

                    Helpers.RaiseEventSyncAndSafe(OnRefreshStopped, this);
                    logger.DebugFormat("OnRefreshStopped raised");
                }
            }
            else if (command.Code == "CODE_CLOSESESSION")
            {
                // Runs synchronously on the monitor thread, so nothing else is dequeued until the
                // session manager returns.
                CurrentContext.SessionManager.NeedCloseSession();
            }
            else if (command.Code == "CODE_MANUAL_UPDATE_CLIENT")
            {
                try
                {
                    // Both the success and the failure of this call reach listeners through the
                    // same event, as different event-argument contents.
                    UpdateInfo ui = _controlClient.GetUpdateInfo();
                    Helpers.RaiseEventAsyncAndSafe(OnManualUpdateClient, this, new UpdateInfoEventArgs(ui));
                }
                catch (Exception e)
                {
                    Helpers.RaiseEventAsyncAndSafe(OnManualUpdateClient, this, new UpdateInfoEventArgs(e));
                }
            }
            else if (command.Code == "CODE_MANUAL_UPDATE_CHECK")
            {
                Helpers.RaiseEventSyncAndSafe(OnManualUpdateClientCheckStarted, this);
                try
                {
                    // The start event has already been raised. Only a throwing check raises
                    // OnUpdateError.
                    CurrentContext.UpdateManager.CheckUpdates();
                }
                catch (Exception updateException)
                {
                    Helpers.RaiseEventAsyncAndSafe(OnUpdateError, this, new ExceptionEventArgs() { Exception = updateException });
                }
            }
            else if (command.Code == "CODE_REGULAR_UPDATE_CHECK")
            {
                try
                {
                    // Regular checks raise no UI event on failure. The error is only logged.
                    CurrentContext.UpdateManager.CheckLastUpdateInfo();
                }
                catch (Exception ex)
                {
                    logger.Error("ExecuteCommand: error on regular update check", ex);
                }
            }
            else
            {
                // Start and stop events bracket every extension command. The stop event is raised
                // even on the early returns below.
                Helpers.RaiseEventSyncAndSafe(OnBackgroundActionStarted, this);

                try
                {
                    // A command that needs a session is dropped, not retried, unless the session
                    // is Opened.
                    if (command.CheckUserSession)
                    {
                        var s = CurrentContext.SessionManager.Session;
                        if (CurrentContext.SessionManager.Session != SessionManager.ESessionState.Opened)
                        {
                            logger.WarnFormat("Opened session is required to start execution of '{0}'.", command.Code);
                            return;
                        }
                    }

                    try
                    {
                        // Settings are fetched fresh before each extension command. A
                        // NotAuthenticateException stops only commands that need a session; other
                        // commands run with the default settings the failed call left behind. Any
                        // other exception goes up to the monitor loop.
                        RefreshClientSettings();
                    }
                    catch(NotAuthenticateException)
                    {
                        if (command.CheckUserSession)
                        {
                            logger.ErrorFormat("Opened session is required to start execution of '{0}'. NotAuthenticateException was thrown.", command.Code);
                            return;
                        }
                    }

                    RunDoCommand(command);
                }
                finally
                {
                    Helpers.RaiseEventAsyncAndSafe(OnBackgroundActionStopped, this);
                }
            }
        }

        // NOTE: Must be executed as thread
        void RunDoCommand(IClientCommand command)
        {
            // A command without a token id never reaches the extensions.
            if (command.TokenId == null)
            {
                logger.ErrorFormat("DoCommand called but command.TokenId as string == null");
                return;
            }

            logger.DebugFormat("RunDoCommand. Source: {0}, Code: {1}, TokenId: {2}, Reason: {3}, CorrelationId: {4}",
                               command.Source,
                               command.Code,
                               command.TokenId,
                               command.Reason,
                               command.CorrelationId);

            MetaToken currentMetaToken;

            lock (_tokens)
            {
                // The user store is not kept in _tokens. A new meta token is built for it on each
                // command.
                if (UserStoreSyncHelper.IsUserStore(command.TokenId))
                    currentMetaToken = GetUserStoreMetaToken();
                else
                    currentMetaToken = _tokens.FirstOrDefault(t => t.TokenId != null && t.TokenId.Equals(command.TokenId, StringComparison.InvariantCultureIgnoreCase));
            }

            if (currentMetaToken == null)
            {
                // A missing user store stays silent. Any other missing token is reported as an
                // error balloon and logged.
                if (!UserStoreSyncHelper.IsUserStore(command.TokenId))
                {
                    Helpers.RaiseEventAsyncAndSafe(
                        OnExtensionInfo,
                        this,
                        new ExtensionInfoEventArgs()
                        {
                            Text = string.Format(Messages.E_EAP_AGENT_ONDOCOMMAND_TOKEN_NOT_FOUND, command.TokenId, command.Code), 
                            Icon = ToolTipIcon.Error
                        });

                    logger.ErrorFormat("Token not found in m_Tokens by TokenId={0}, Command: {1}", command.TokenId, command.Code);
                }
                return;
            }

            // Every extension receives the command in turn. If one throws, the rest are skipped
            // and the exception reaches the monitor loop's error handling.
            foreach (IClientSTSCommandExecuterExtension extension in _commandExtensions)
            {
                extension.DoCommand(currentMetaToken, command.Code, command.Source, command.Reason, command.CorrelationId);
            }
        }

        private void SubscribeDeviceDetector()
        {
            // Every call blocks for 100 ms before attaching the handlers. That includes the
            // constructor and the end of every TAL refresh.
            Thread.Sleep(100);

            if (_deviceDetector != null)
            {
                _deviceDetector.OnCardInserted += CardInserted;
                _deviceDetector.OnCardRemoved += CardRemoved;
            }
        }

        private void UnsubscribeDeviceDetector()
        {
            // Each handler is removed only when that event currently has subscribers.
            if (_deviceDetector != null)
            {
                if (_deviceDetector.OnCardInserted != null)
                    _deviceDetector.OnCardInserted -= CardInserted;

                if (_deviceDetector.OnCardRemoved != null)
                    _deviceDetector.OnCardRemoved -= CardRemoved;
            }
        }

        /// <summary>
        /// Runs one full reconciliation on the monitor thread, in this order: TAL, authenticator
        /// info, server, foreign tokens, then the extension hooks. Returning early on a TAL
        /// failure, offline state or server failure skips the hooks and the final update event.
        /// DumpStoredTokens still runs in every case.
        /// </summary>
        private void ExecuteRefresh(ECommandSource source)
        {
            TokensInfo<IPhysicalToken> talTokens = null;
            TokensInfo<ITokenEntity> serverTokens = null;

            try
            {
                // A null result means the auditor threw, and GetTalTokensInfo has already reported
                // the error.
                talTokens = GetTalTokensInfo(source);
                if (talTokens == null)
                {
                    logger.Warn("TAL returned null!");
                    return;
                }

                // Merges the TAL list first, so that the authenticator pass queries entries that
                // already carry the fresh TAL objects.
                SyncronizeWithTalCollection(talTokens.All);
                UpdateTokensAuthentificationInfo();
                // Disconnections are announced with the registered flag, which gives an info icon,
                // whatever the server state.
                NotifyAboutTokensChanged(talTokens.Removed, false);

                // if we have REMOVE'd tokens, we should check that session has not closed
                if (!talTokens.RemovedEmpty)
                {
                    logger.DebugFormat("We have {0} removed tokens", talTokens.Removed.Length);

                    // The first removed token whose loss the session manager says requires closing
                    // the session triggers the close.
                    var token = talTokens.Removed.FirstOrDefault(token1 => CurrentContext.SessionManager.IsNeedCloseSessionOnDeviceDisconnected(token1.TokenId));
                    if (token != null)
                    {
                        logger.DebugFormat("Disconnected token (TokenId:{0}) is auth token. We have to close session", token);
                        // Only queues the close. It runs after this refresh ends, because the
                        // monitor thread is busy here.
                        CloseSession();
                        // Sends the rest of this refresh down the offline branch below.
                        ConnectedToServer = false;
                        logger.Debug("ConnectedToServer set false");
                    }
                    else
                    {
                        logger.Debug("No reasons to close session by token disconnection");
                    }
                }

                // Read once, so the rest of this refresh follows a single connection state.
                bool isConnectedToServer = ConnectedToServer;

                lock (_tokens)
                {
                    // Every entry starts out visible. The offline and failure paths then hide
                    // entries that only the server knows.
                    _tokens.ForEach(t => t.Visible = true);
                }

                if (isConnectedToServer == false)
                {
                    // While offline, new devices are announced as unregistered, with a warning
                    // icon.
                    NotifyAboutTokensChanged(talTokens.Added, true, false);
                    
                    lock (_tokens)
                    {
                        SetObtainingServerInfo(false);

                        // Entries known only from the server are hidden while offline, and every
                        // entry is marked Offline before the update event.
                        _tokens.Where(t => !t.HasTalObject && t.HasServerObject).ForEach(t => t.Visible = false);

                        _tokens.ForEach(t => t.ConnectedState = TokenClientState.Offline);

                        Helpers.RaiseEventAsyncAndSafe(
                            OnUpdateTokens,
                            this,
                            new TokensEventArgs(_tokens));
                    }

                    return;
                }

                // get server tokens info
                serverTokens = GetServerTokensInfo(source);
                // Null means the server refresh failed. GetServerTokensInfo has already hidden
                // server-only entries and marked all entries offline, so here only the new devices
                // are announced, as registered.
                if (serverTokens == null)
                {
                    NotifyAboutTokensChanged(talTokens.Added, true, true);
                    return;
                }

                // Links TAL-backed entries to server records by GlobalId and adds entries for
                // records that only the server has.
                SyncronizeWithServerCollection(serverTokens.All);

                try
                {
                    // Looks up, one by one, tokens that are attached but have no server record.
                    // Any failure switches to the hidden, warning-only view below and skips the
                    // extension hooks.
                    GetForeignTokensInfo();
                }
                catch (Exception e)
                {
                    NotifyAboutTokensChanged(talTokens.Added, true, true);

                    _tokens.Where(t => !t.HasTalObject && t.HasServerObject).ForEach(t => t.Visible = false);

                    // Communication errors stay silent unless the state manager still reports a
                    // connection. Any other error is always shown as a warning.
                    if (!(e is CommunicationException) || CurrentContext.StateManager.CurrentState.ConnectedToServer == StateManager.EConnectionState.Yes)
                    {
                        Helpers.RaiseEventAsyncAndSafe(OnExtensionInfo, this, new ExtensionInfoEventArgs() { Text = e.Message, Icon = ToolTipIcon.Warning });
                    }

                    Helpers.RaiseEventAsyncAndSafe(
                        OnUpdateTokens,
                        this,
                        new TokensEventArgs(_tokens));
                    return;
                }
                finally
                {
                    // Clears any ObtainingServerInfo flag still set, whether the foreign lookup
                    // succeeded or failed.
                    SetObtainingServerInfo(false);
                }

                // notify UI about new tokens
                lock (_tokens)
                {
                    // Announces new devices, split by whether the server now knows them.
                    NotifyConnectedToken(talTokens.Added);

                    _tokens.ForEach(t => t.ConnectedState = TokenClientState.Online);
                }
                
            }
            finally
            {
                // Logs the reconciled list on every exit path of the block above.
                DumpStoredTokens();
            }

            lock (_tokens)
            {
                Helpers.RaiseEventAsyncAndSafe(
                    OnUpdateTokens,
                    this,
                    new TokensEventArgs(_tokens));
            }

            // perform token changed commmands
            if (talTokens.Added != null)
            {
                // Each newly attached TAL token is passed to the extensions' AddTokenCommand,
                // after the update event has been raised.
                Array.ForEach(talTokens.Added, token => CallAddRemoveCommand(token.TokenId, true, source));
            }

            // do we need checking tokens for sync?
            CheckTokensForSync(source, talTokens, serverTokens);

            // do we need checking tokens for enroll?
            CheckTokensForEnroll(source);

            // check card readers for assign
            CheckCardReadersForAssign(source);
        }

        /// <summary>
        /// Holds the token lock for the whole pass, including the authentication helper's work, so
        /// other readers of _tokens wait until every TAL-backed token has been queried.
        /// </summary>
        void UpdateTokensAuthentificationInfo()
        {
            lock (_tokens)
            {
                Stopwatch sw = new Stopwatch();
                // The window from the config must be a Form for this cast. The helper runs the
                // loop inside RunWithAuth with the shared crypto service.
                new TokenAuthHelper((Form)_config.Window, _tokenService).RunWithAuth(_cryptoService, () =>
                {
                    foreach (var token in _tokens.Where(t => t.HasTalObject))
                    {
                        sw.Reset();
                        sw.Start();

                        StsAuthenticatorInfo authInfo = null;
                        try
                        {
                            // A failure for one token is logged and leaves its flag unchanged, and
                            // the loop moves on to the next token.
                            authInfo = _cryptoService.GetAuthenticatorInfo(token.TalToken);
                            // The nullable flag gets a value only after a query returns without
                            // throwing: true when authenticator info came back, false when it was
                            // null.
                            token.HasAuthentificator = authInfo != null;
                            DumpAuthenticatorInfo(token.TokenId, authInfo);
                            logger.DebugFormat("token.HasAuthentificator.HasValue = {0}", token.HasAuthentificator.HasValue);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetAuthenticatorInfo error.", ex);
                        }
                        finally
                        {
                            sw.Stop();
                            logger.DebugFormat("GetAuthenticatorInfo elapsed: {0} ms", sw.Elapsed.Milliseconds);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Logs the authenticator between start and end markers. The end marker is written even on
        /// the early null returns.
        /// </summary>
        void DumpAuthenticatorInfo(string tokenId, StsAuthenticatorInfo auth)
        {
            logger.DebugFormat("Authentificator dump for tokenId: {0} >>", tokenId);
            try
            {
                if (auth == null)
                {
                    logger.Debug("Authentificator is null");
                    return;
                }

                logger.DebugFormat("Authentificator.Provider: {0}", auth.Provider ?? "null");

                if (auth.Authenticator == null)
                {
                    logger.Debug("auth.Authenticator is null");
                    return;
                }

                logger.DebugFormat("auth.Authenticator {0}", auth.Authenticator == null ? "null" : auth.Authenticator.ToString());
            }
            finally
            {
                logger.DebugFormat("<<Authentificator dump");
            }
        }

        /// <summary>
        /// Logs each TAL token's identity fields and skips null entries, naming them by index.
        /// </summary>
        private void DumpTalTokens(IPhysicalToken[] talTokens)
        {
            if (talTokens == null)
            {
                logger.Warn("TAL tokens is null");
                return;
            }

            logger.DebugFormat("--TAL Tokens--");
            logger.DebugFormat("\tTAL Tokens count: {0}", talTokens.Length);

            for (int i = 0; i < talTokens.Length; i++)
            {
                var token = talTokens[i];
                if (token == null)
                {
                    logger.DebugFormat("\tTAL Token #{0} is null. Skip..", i);
                    continue;
                }

                logger.DebugFormat("\t\tTokenId: {0}", token.TokenId);
                logger.DebugFormat("\t\tLabel: {0}", token.GetTokenLabel());
                logger.DebugFormat("\t\tSerial: {0}", token.GetTokenSerial());
                logger.DebugFormat("\t\tTokenType: {0}", token.TokenType);
                logger.DebugFormat("\t\tModelName: {0}", token.ModelName);
                logger.DebugFormat("\t\tApplets: {0}", token.Applets == null ? "null" : token.Applets.Length.ToString());
            }

            logger.DebugFormat("--TAL Tokens--");
        }

        /// <summary>
        /// Debug listing of the reconciled list, taken under the token lock, with the TAL and
        /// server sides of each entry.
        /// </summary>
        void DumpStoredTokens()
        {
            lock (_tokens)
            {
                logger.DebugFormat("==Tokens==");
                logger.DebugFormat("\tTokens count: {0}", _tokens.Count);

                for (int i = 0; i < _tokens.Count; i++)
                {
                    var metaToken = _tokens[i];
                    if (metaToken == null)
                    {
                        logger.DebugFormat("\tToken #{0} is null. Skip..", i);
                        continue;
                    }

                    logger.DebugFormat("\tToken #{0} : ServerToken: {1}, TalToken: {2}", i, metaToken.HasServerObject, metaToken.HasTalObject);
                    logger.DebugFormat("\t\tVisible: {0}", metaToken.Visible);
                    logger.DebugFormat("\t\tConnectedState: {0}", metaToken.ConnectedState);

                    if (metaToken.TalToken != null)
                    {
                        logger.DebugFormat("\t\tTokenId: {0}", metaToken.TalToken.TokenId);
                        logger.DebugFormat("\t\tLabel: {0}", metaToken.TalToken.GetTokenLabel());
                        logger.DebugFormat("\t\tSerial: {0}", metaToken.TalToken.GetTokenSerial());
                        logger.DebugFormat("\t\tTokenType: {0}", metaToken.TalToken.TokenType);
                        logger.DebugFormat("\t\tModelName: {0}", metaToken.TalToken.ModelName);
                        logger.DebugFormat("\t\tApplets: {0}", metaToken.TalToken.Applets == null ? "null" : metaToken.TalToken.Applets.Length.ToString());
                    }

                    if (metaToken.ServerToken != null)
                    {
                        DumpServerToken(metaToken.ServerToken);
                    }
                }

                logger.DebugFormat("==Tokens==");
            }
        }

        private void DumpServerToken(ITokenEntity serverToken)
        {
            if (serverToken == null)
            {
                logger.Debug("Server token is null");
                return;
            }

            logger.Debug("\t\tServer token dump");

            // Only the concrete Token type exposes label and serial, so other entity types log
            // just their ids.
            Token t = serverToken as Token;
            if (t != null)
            {
                logger.DebugFormat("\t\tLabel from applet: {0}", t.GetTokenLabel());
                logger.DebugFormat("\t\tLabel: {0}", t.Label);
                logger.DebugFormat("\t\tSerial: {0}", t.GetTokenSerial());
            }
            logger.DebugFormat("\t\tId: {0}", serverToken.Id);
            logger.DebugFormat("\t\tGlobalId: {0}", serverToken.GlobalId);
        }

        /// <summary>
        /// Asks the server auditor about each token that is attached but has no server record yet.
        /// Communication failures propagate at once. Any other failure is counted, its token is
        /// marked Offline, and one summary exception is thrown after the loop: with one failure it
        /// names that token, with three failures it gives the count 3.
        /// </summary>
        private void GetForeignTokensInfo()
        {
            var foreignTokenId = "";
            int exceptionCount = 0;

            lock (_tokens)
            {
                // get info only for token with loaded TalInfo and without loaded ServerInfo
                foreach (var metaToken in _tokens.Where(t => t.HasTalObject && !t.HasServerObject).ToArray())
                {
                    ITokenEntity serverInfo = null;

                    try
                    {
                        serverInfo = _serverAuditor.GetTokenByMetaToken(metaToken);

                        DumpServerToken(serverInfo);
                    }
                    catch (CommunicationException)
                    {
                        // Rethrown unchanged, so ExecuteRefresh can tell a lost connection apart
                        // from a failure for one token.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("GetTokenByGlobalId failed for token {0}: {1}", metaToken.TokenId,
                                           ex.Message);

                        // Only the last failing id is kept, and it is used only when exactly one
                        // lookup failed.
                        foreignTokenId = metaToken.TokenId;
                        exceptionCount++;

                        metaToken.ConnectedState = TokenClientState.Offline;
                    }

                    if (serverInfo != null)
                    {
                        metaToken.ServerToken = serverInfo;
                        // A record found this way is attached but marked not Linked, unlike the
                        // records matched in SyncronizeWithServerCollection.
                        metaToken.Linked = false;
                    }
                }

                if (exceptionCount > 0)
                {
                    if (exceptionCount == 1)
                    {
                        throw new Exception(
                            string.Format(Messages.E_EAP_AGENT_ON_GET_TOKEN_BY_GLOBALID_ONE, foreignTokenId));
                    }

                    throw new Exception(string.Format(Messages.E_EAP_AGENT_ON_GET_TOKEN_BY_GLOBALID_MANY, exceptionCount));
                }
            }
        }

        /// <summary>
        /// Touches only tokens whose flag is already set, so passing true would change nothing. All
        /// callers here pass false.
        /// </summary>
        private void SetObtainingServerInfo(bool state)
        {
            // If some error was fired - We haven't Info about FTPs yet
            foreach (var token in _tokens.Where(token => token.ObtainingServerInfo))
            {
                token.ObtainingServerInfo = state;
            }
        }

        /// <summary>
        /// Looks up the stored token by exact id and hands it, with the current settings, to every
        /// non-null extension as an add or a remove. Enumerable.First throws when no stored entry
        /// has that id.
        /// </summary>
        private void CallAddRemoveCommand(string TokenId, bool isAddToken, ECommandSource source)
        {
            SYRERIX.Common.Helpers.CheckNullOrEmpty(TokenId, "TokenId");
            MetaToken token;

            lock (_tokens)
            {
                // The entry is read under the lock, but the extensions are called outside it.
                token = _tokens.First(t => t.TokenId == TokenId);
            }

            if (_commandExtensions != null)
            {
                foreach (IClientSTSCommandExecuterExtension extension in _commandExtensions.Where(extension => extension != null))
                {
                    if (isAddToken)
                    {
                        logger.DebugFormat("Lets call AddTokenCommand from extension");
                        extension.AddTokenCommand(token, source, _clientSettings);
                        logger.DebugFormat("AddTokenCommand from extension executed");
                    }
                    else
                    {
                        logger.DebugFormat("Lets call RemoveTokenCommand from extension");
                        extension.RemoveTokenCommand(token, source, _clientSettings);
                        logger.DebugFormat("RemoveTokenCommand from extension executed");
                    }
                }
            }
        }

        /// <summary>
        /// Picks stored tokens found both in the current TAL list by TokenId and in the server list
        /// by GlobalId, ignoring case, adds the user store if one exists, and passes them to each
        /// extension. For example, TAL ids {a, b} and server ids {B, c} give just b.
        /// </summary>
        void CheckTokensForSync(ECommandSource source, TokensInfo<IPhysicalToken> talTokens, TokensInfo<ITokenEntity> serverTokens)
        {
            var listToSync = new List<MetaToken>();

            lock (_tokens)
            {
                listToSync.AddRange(_tokens.Where(mToken => talTokens.All.Any(at => String.Equals(at.TokenId, mToken.TokenId, StringComparison.InvariantCultureIgnoreCase))
                                                            && serverTokens.All.Any(at => String.Equals(at.GlobalId, mToken.TokenId, StringComparison.InvariantCultureIgnoreCase))));

                MetaToken userStoreMetaToken = GetUserStoreMetaToken();
                if (userStoreMetaToken != null)
                    listToSync.Add(userStoreMetaToken);
            }

            // The list is built before this check, so the user store query runs even when there
            // are no extensions.
            if (_commandExtensions == null) return;

            foreach (IClientSTSCommandExecuterExtension extension in _commandExtensions.Where(extension => extension != null))
            {
                extension.CheckTokensForSync(listToSync.ToArray(), source, _clientSettings);
            }
        }

        /// <summary>
        /// Unlike the sync check, this one calls the extensions while holding the token lock,
        /// passing a snapshot of every stored token.
        /// </summary>
        void CheckTokensForEnroll(ECommandSource source)
        {
            lock (_tokens)
            {
                if (_commandExtensions == null) return;

                foreach (IClientSTSCommandExecuterExtension extension in _commandExtensions.Where(extension => extension != null))
                {
                    extension.CheckTokensForEnroll(_tokens.ToArray(), source, _clientSettings);
                }
            }
        }

        /// <summary>
        /// Same pattern as the enroll check: the lock stays held while each extension looks at a
        /// snapshot of all stored tokens.
        /// </summary>
        void CheckCardReadersForAssign(ECommandSource source)
        {
            lock (_tokens)
            {
                if (_commandExtensions == null) return;

                foreach (IClientSTSCommandExecuterExtension extension in _commandExtensions.Where(extension => extension != null))
                {
                    extension.CheckCardReadersForAssign(_tokens.ToArray(), source, _clientSettings);
                }
            }
        }

        /// <summary>
        /// Detaches the card handlers for the length of the auditor refresh and attaches them again
        /// in finally, so card events arriving meanwhile queue no refresh. Any failure, including
        /// one while logging the counts, is reported and turned into null.
        /// </summary>
        private TokensInfo<IPhysicalToken> GetTalTokensInfo(ECommandSource source)
        {
            try
            {
                UnsubscribeDeviceDetector();

                IPhysicalToken[] addedTokens, removedTokens;
            
                IPhysicalToken[] talTokens;
                try
                {
                    // The auditor returns the full list and fills the added and removed arrays
                    // relative to its previous refresh.
                    talTokens = _talAuditor.RefreshTokensList(out addedTokens, out removedTokens, source);
                }
                finally
                {
                    SubscribeDeviceDetector();
                }

                // Null added or removed arrays would throw on Length here, and the catch below
                // would then report a TAL refresh failure.
                logger.DebugFormat("TAL auditor refresh - added {0}, removed {1}, total {2}",
                                   addedTokens.Length,
                                   removedTokens.Length,
                                   talTokens.Length);

                // Raised only after the auditor call and the count logging have both completed.
                Helpers.RaiseEventAsyncAndSafe(OnTalRefreshSuccess, this);

                return new TokensInfo<IPhysicalToken>()
                           {
                               All = talTokens,
                               Added = addedTokens,
                               Removed = removedTokens
                           };
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("TAL auditor refresh failed: '{0}'", ex.Message);
                Helpers.RaiseEventAsyncAndSafe(
                    OnExtensionInfo,
                    this,
                    new ExtensionInfoEventArgs
                        {
                            Text = Messages.E_EAP_AGENT_ONTAL_REFRESH_ERROR,
                            Icon = ToolTipIcon.Error,
                            Ex = ex
                        });
                Helpers.RaiseEventAsyncAndSafe(
                    OnTalRefreshError,
                    this,
                    new TextEventArgs()
                        {
                            Text = Messages.E_EAP_AGENT_ONTAL_REFRESH_ERROR
                        });

                // Null tells ExecuteRefresh to stop once its finally block has run.
                return null;
            }
        }

        /// <summary>
        /// Refreshes the client settings first, then asks the server auditor. On any failure it may
        /// show an error, then hides server-only entries, marks all entries Offline, raises the
        /// update event and returns null.
        /// </summary>
        private TokensInfo<ITokenEntity> GetServerTokensInfo(ECommandSource source)
        {
            try
            {
                ITokenEntity[] addedTokenEntities = null;
                ITokenEntity[] removedTokenEntities;

                try
                {
                    // True only for the refresh queued by AppStart.
                    RefreshClientSettings(source == ECommandSource.AppStart);
                }
                catch (Exception ex)
                {
                    logger.Error("RefreshClientSettings failed", ex);                    
                    throw;
                }

                ITokenEntity[] serverTokens = _serverAuditor.RefreshTokensList(
                    out addedTokenEntities,
                    out removedTokenEntities);

                logger.DebugFormat(
                    "Server auditor refresh - added {0}, removed {1}, total {2}",
                    addedTokenEntities.Length,
                    removedTokenEntities.Length,
                    serverTokens.Length);


                return new TokensInfo<ITokenEntity>()
                           {
                               All = serverTokens,
                               Added = addedTokenEntities,
                               Removed = removedTokenEntities
                           };
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Server auditor refresh failed: '{0}'", ex.Message);

                // As in ExecuteRefresh, communication errors stay silent unless the state manager
                // still reports a connection.
                if (!(ex is CommunicationException) || CurrentContext.StateManager.CurrentState.ConnectedToServer == StateManager.EConnectionState.Yes)
                Helpers.RaiseEventAsyncAndSafe(
                    OnExtensionInfo,
                    this,
                    new ExtensionInfoEventArgs
                        {
                            Text = Messages.E_EAP_AGENT_ON_SERVERTOKENAUDITOR_FAILED,
                            Icon = ToolTipIcon.Error,
                            Ex = ex
                        });

                lock (_tokens)
                {
                    _tokens.Where(t => !t.HasTalObject && t.HasServerObject).ForEach(t => t.Visible = false);

                    SetObtainingServerInfo(false);

                    _tokens.ForEach(t => t.ConnectedState = TokenClientState.Offline);

                    Helpers.RaiseEventAsyncAndSafe(
                        OnUpdateTokens,
                        this,
                        new TokensEventArgs(_tokens));
                }

                return null;
            }
        }

        /// <summary>
        /// Matches each stored id against server GlobalIds, ignoring case. A matched entry takes
        /// the server record and becomes Linked. An unmatched entry with a TAL side loses its
        /// server record, and one with neither side is removed. Server records with no stored entry
        /// become new Linked entries. For example, stored {a with TAL, b server only} and server
        /// {A, c} give a linked to A, b removed and c added.
        /// </summary>
        private void SyncronizeWithServerCollection(ITokenEntity[] serverTokens)
        {
            var addedTokens = new List<MetaToken>();
            var removedTokens = new List<MetaToken>();

            lock (_tokens)
            {
                foreach (MetaToken metaToken in _tokens)
                {
                    var token = serverTokens.FirstOrDefault(st => string.Equals(st.GlobalId, metaToken.TokenId, StringComparison.InvariantCultureIgnoreCase));
                    if (token != null)
                    {
                        metaToken.ServerToken = token;
                        metaToken.Linked = true;
                        metaToken.ObtainingServerInfo = false;
                    }
                    else
                    {
                        if (metaToken.TalToken != null) // We have Tal info, but haven't ServerInfo
                        {
                            metaToken.ServerToken = null;
                            metaToken.ObtainingServerInfo = false;
                        }
                        else // We haven't TalInfo, but have ServerInfo
                        {
                            removedTokens.Add(metaToken);
                        }
                    }
                }

                // Additions and removals are collected first and applied after the loops, because
                // a List cannot change while it is being enumerated.
                foreach (var st in serverTokens)
                {
                    if (!_tokens.Any(t => String.Equals(t.TokenId, st.GlobalId, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        addedTokens.Add(new MetaToken(st) { Linked = true });
                    }
                }

                if (addedTokens.Count > 0)
                {
                    _tokens.AddRange(addedTokens);
                }
                foreach (MetaToken token in removedTokens)
                {
                    _tokens.Remove(token);
                }
            }
        }

        /// <summary>
        /// Mirrors the server pass for the TAL list. A new TAL id becomes an entry waiting for
        /// server info, and a known id gets the fresh TAL object. A stored entry missing from TAL
        /// keeps its server side without TAL, or is removed if it has none. For example, stored {x
        /// TAL only, y TAL and server} and TAL {z} give x removed, y kept with TalToken null, and z
        /// added.
        /// </summary>
        private void SyncronizeWithTalCollection(IPhysicalToken[] talTokens)
        {
            var addedTokens = new List<MetaToken>();
            var removedTokens = new List<MetaToken>();

            lock (_tokens)
            {
                foreach (IPhysicalToken talToken in talTokens)
                {
                    // Null TAL entries are skipped in this first pass.
                    if (talToken != null)
                    {
                        MetaToken token =
                            _tokens.FirstOrDefault(t => string.Equals(t.TokenId, talToken.TokenId, StringComparison.InvariantCultureIgnoreCase));

                        if (token == null)
                        {
                            // The flag marks the new entry until the server pass or
                            // SetObtainingServerInfo clears it.
                            addedTokens.Add(new MetaToken(talToken) { ObtainingServerInfo = true });
                        }
                        else
                        {
                            token.TalToken = talToken;
                        }
                    }
                }

                foreach (MetaToken metaToken in _tokens)
                {
                    var talToken = talTokens.FirstOrDefault(tt => string.Equals(tt.TokenId, metaToken.TokenId, StringComparison.InvariantCultureIgnoreCase));
                    if (talToken == null)
                    {
                        if (metaToken.ServerToken == null)
                        {
                            removedTokens.Add(metaToken);
                        }
                        else
                        {
                            metaToken.TalToken = null;
                        }
                    }
                }

                if (addedTokens.Count > 0)
                {
                    _tokens.AddRange(addedTokens);
                }
                foreach (MetaToken token in removedTokens)
                {
                    _tokens.Remove(token);
                }
            }
        }

        /// <summary>
        /// Notify listeners that some tokens what were AlreadyConnected
        /// Useful when service restarted
        /// </summary>
        /// <param name="talTokens"></param>
        private void NotifyConnectedToken(IPhysicalToken[] talTokens)
        {
            // Reads Length directly, so the array must not be null.
            if (talTokens.Length == 0)
                return;

            Func<MetaToken, IPhysicalToken, bool> comparer = (m, p) => String.Equals(m.TokenId, p.TokenId, StringComparison.InvariantCultureIgnoreCase);

            // An added token whose stored entry has both sides counts as registered. One whose
            // entry has only a TAL side counts as unregistered. An added token with no stored
            // entry falls in neither group.
            IPhysicalToken[] registered = talTokens.Where(p => _tokens.Any(t => comparer(t, p) && t.HasServerObject && t.HasTalObject)).ToArray();
            IPhysicalToken[] unregistered = talTokens.Where(p => _tokens.Any(t => comparer(t, p) && !t.HasServerObject && t.HasTalObject)).ToArray();

            NotifyAboutTokensChanged(registered, true);
            NotifyAboutTokensChanged(unregistered, true, false);
        }

        /// <summary>
        /// A single token gets a balloon with its name. Several tokens get one balloon with a
        /// count, while OnConnectedDisconnected still fires once per token. isRegistered picks the
        /// Info or Warning icon. For example, three added unregistered tokens raise one warning
        /// with the count 3 and three per-token events.
        /// </summary>
        private void NotifyAboutTokensChanged(IPhysicalToken[] changedTokens, bool isAdded, bool isRegistered = true)
        {
            // Null or empty input raises nothing.
            if (changedTokens == null || changedTokens.Length == 0)
                return;

            if (changedTokens.Length == 1)
            {
                var tkn = changedTokens.First();
                string localizedMessage = isAdded ? Messages.E_EAP_AGENT_ONTOKEN_CONNECTED : Messages.E_EAP_AGENT_ONTOKEN_DISCONNECTED;

                Helpers.RaiseEventAsyncAndSafe(
                    OnExtensionInfo,
                    this,
                    new ExtensionInfoEventArgs
                        {
                            Text = string.Format(localizedMessage, tkn.GetTokenLabel(), tkn.TokenId),
                            Icon = isRegistered ? ToolTipIcon.Info : ToolTipIcon.Warning,
                            Ex = null
                        });

                Helpers.RaiseEventAsyncAndSafe(
                    OnConnectedDisconnected,
                    this,
                    new ConnectedDisconnectedEventArgs(tkn.GetTokenLabel(), tkn.TokenId, tkn.ModelId, tkn.ModelName, isAdded, isRegistered));

                return;
            }

            string localizedMessageMany = isAdded ? Messages.E_EAP_AGENT_ONTOKEN_CONNECTED_MANY : Messages.E_EAP_AGENT_ONTOKEN_DISCONNECTED_MANY;
            Helpers.RaiseEventAsyncAndSafe(
                OnExtensionInfo,
                this,
                new ExtensionInfoEventArgs
                    {
                        Text = string.Format(localizedMessageMany, changedTokens.Length),
                        Icon = isRegistered ? ToolTipIcon.Info : ToolTipIcon.Warning
                    });

            Array.ForEach(changedTokens, tkn => Helpers.RaiseEventAsyncAndSafe(
                    OnConnectedDisconnected,
                    this,
                    new ConnectedDisconnectedEventArgs(tkn.GetTokenLabel(), tkn.TokenId, tkn.ModelId, tkn.ModelName, isAdded, isRegistered)));
        }

        /// <summary>
        /// Returns the settings last stored by RefreshClientSettings, or the default before the
        /// first successful call.
        /// </summary>
        public ClientSettings GetClientSettings()
        {
            return _clientSettings;
        }

        /// <summary>
        /// On failure the stored settings fall back to the default before the exception is
        /// rethrown, and the timer periods keep their previous values.
        /// </summary>
        void RefreshClientSettings(bool isDue)
        {
            try
            {
                _clientSettings = ObtainClientSettings();
            }
            catch (Exception)
            {
                _clientSettings = ClientSettings.DefaultClientSettings;
                throw;
            }

            // Converts seconds to milliseconds, so a TimerEventTimeoutSec of 30 gives 30000. The
            // arithmetic is int, so a value above 2147483 seconds wraps around.
            _normalTimerWaitPeriod = _clientSettings.ClientProfileSettings.TimerEventTimeoutSec * 1 * 1000;
            _fastTimerWaitPeriod = _clientSettings.ClientProfileSettings.TimerEventFastTimeoutSec * 1 * 1000;

            // The executor exists only with the timer enabled, and the new periods reach it
            // through Reconfigure.
            if (_periodicExecutor != null)
            {
                var settings = new TwoPeriodicExecutorSettings
                               {
                                   Interval = _normalTimerWaitPeriod,
                                   FastInterval = _fastTimerWaitPeriod
                               };
                _periodicExecutor.Reconfigure(settings);
            }
        }

        /// <summary>
        /// Only a crypto service that implements ICryptoService2 can supply a user store. The
        /// resulting entry pairs it with a server Token whose GlobalId equals the store id, so it
        /// has both a TAL and a server side and is marked Online.
        /// </summary>
        MetaToken GetUserStoreMetaToken()
        {
            if (_cryptoService is ICryptoService2)
            {
                IPhysicalToken pt = ((ICryptoService2) _cryptoService).GetCurrentUserStore(false);
                if (pt != null)
                {
                    var mt = new MetaToken(pt) {ConnectedState = TokenClientState.Online};
                    mt.ServerToken = new Token() {GlobalId = pt.TokenId};
                    
                    return mt;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the user profile named CLIENT_POLICY. An invalid profile yields the default
        /// settings rather than an error. Extensions also receive this method as their settings
        /// callback.
        /// </summary>
        private ClientSettings ObtainClientSettings()
        {
            try
            {
                var profile = _clientManager.GetUserProfile("CLIENT_POLICY");

                var cp = new ClientProfiles { ClientProfile = profile };
                ClientSettings result = cp.IsValid() ? cp.ToSettings() : ClientSettings.DefaultClientSettings;
                DumpClientSettings(result);

                return result;
            }
            catch (FaultException<ClientSecurityExceptionDetail> e)
            {
                // Either cache-not-initialized code becomes a warning balloon and is rethrown
                // wrapped in a message-bearing exception. Other faults are rethrown unchanged.
                if (e.Detail.Code == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED ||
                    e.Detail.Code == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS)
                {
                    var exception = new Exception(Messages.EventDispatcher_CacheNotReady, e);
                    Helpers.RaiseEventAsyncAndSafe(
                        OnExtensionInfo,
                        this,
                        new ExtensionInfoEventArgs
                        {
                            Text = exception.Message,
                            Icon = ToolTipIcon.Warning,
                            Ex = exception
                        });

                    throw exception;
                }

                throw;
            }
        }

        [Trace(Exclude = true)]
        private void DumpClientSettings(ClientSettings result)
        {
            // Logs every profile field for diagnosis. Null settings or a null profile log one line
            // and stop.
            if (result == null)
            {
                logger.DebugFormat("result is null");
                return;
            }

            if (result.ClientProfileSettings == null)
            {
                logger.DebugFormat("result.ClientProfileSettings is null");
                return;
            }

            ClientProfileSettings cps = result.ClientProfileSettings;

            logger.DebugFormat("SelfPublishNotRegistered: {0}", cps.SelfPublishNotRegistered);
            logger.DebugFormat("SelfPublishRegistered: {0}", cps.SelfPublishRegistered);
            logger.DebugFormat("SelfPublishAssigned: {0}", cps.SelfPublishAssigned);
            logger.DebugFormat("EnableAutoPhysicalUnlock: {0}", cps.EnableAutoPhysicalUnlock);
            logger.DebugFormat("EnableSyncForLockedToken: {0}", cps.EnableSyncForLockedToken);
            logger.DebugFormat("EnableSyncForRevokedToken: {0}", cps.EnableSyncForRevokedToken);
            logger.DebugFormat("MaxSyncFaultAttempsCount: {0}", cps.MaxSyncFaultAttempsCount);
            logger.DebugFormat("RunSyncAfterAppStart: {0}", cps.RunSyncAfterAppStart);
            logger.DebugFormat("RunSyncAfterDeviceConnected: {0}", cps.RunSyncAfterDeviceConnected);
            logger.DebugFormat("RunSyncAfterSessionUnlocked: {0}", cps.RunSyncAfterSessionUnlocked);
            logger.DebugFormat("RunSyncAfterTimer: {0}", cps.RunSyncAfterTimer);
            logger.DebugFormat("TimerEventFastTimeoutSec: {0}", cps.TimerEventFastTimeoutSec);
            logger.DebugFormat("TimerEventTimeoutSec: {0}", cps.TimerEventTimeoutSec);
            logger.DebugFormat("EnableReplace: {0}", cps.EnableReplace);
            logger.DebugFormat("EnableLock: {0}", cps.EnableLock);
            logger.DebugFormat("EnableDamageLossReport: {0}", cps.EnableDamageLossReport);
            logger.DebugFormat("EnablePhysicalUnlock: {0}", cps.EnablePhysicalUnlock);
            logger.DebugFormat("ChangeAppletCredentialsPeriod: {0}", cps.ChangeAppletCredentialsPeriod);
            logger.DebugFormat("ChangeAppletCredentialsLegalPeriod: {0}", cps.ChangeAppletCredentialsLegalPeriod);
            logger.DebugFormat("ChangeAppletCredentialsExpiredPeriod: {0}", cps.ChangeAppletCredentialsExpiredPeriod);
            logger.DebugFormat("SelfAssignmentNotRegisteredReaders: {0}", cps.SelfAssignmentNotRegisteredReaders);
            logger.DebugFormat("SelfAssignmentRegisteredReaders: {0}", cps.SelfAssignmentRegisteredReaders);
        }

        public void RefreshClientSettings()
        {
            // The public entry never marks the refresh as due. ExecuteCommand calls it before each
            // extension command.
            RefreshClientSettings(false);
        }

        void AddCommand(ECommandSource source, string code, string tokenId, object reason,
                     string correlationId = null, bool checkUserSession = false)
        {
            // Builds the command with the given reason, optional correlation id and session
            // requirement. It then passes the same duplicate filters as every other command.
            AddNewCommand(new ClientCommand(source, code, tokenId, reason, correlationId, checkUserSession));
        }

        /// <summary>
        /// Every queued command arrives through here, under the queue lock. Three filters apply in
        /// order. First, an already queued command with the same code and token id, ignoring case.
        /// Second, a running non-refresh command with the same code and token id. Third, any queued
        /// refresh or close-session, whatever its token. For example, with a refresh already
        /// queued, a card-triggered refresh is dropped.
        /// </summary>
        void AddNewCommand(IClientCommand command)
        {
            // A null command is ignored without logging.
            if (command == null)
                return;

            lock (_queue)
            {
                // check of existing command in queue with the same code and token id
                if (_queue.Any(c => String.Equals(c.Code, command.Code, StringComparison.InvariantCultureIgnoreCase)
                    && String.Equals(c.TokenId, command.TokenId, StringComparison.InvariantCultureIgnoreCase)))
                {
                    logger.DebugFormat("Command '{0}' with tokenId '{1}' already exists in queue. Skip this command", command.Code, command.TokenId);
                    return;                    
                }

                // check of current executing command with the same code and token id (a refresh is queued
                // even so: the running one may have read ConnectedToServer before the session opened)
                if (CurrentExecutingCommand != null && command.Code != "CODE_REFRESH" &&
                    String.Equals(command.Code, CurrentExecutingCommand.Code, StringComparison.CurrentCultureIgnoreCase) &&
                    String.Equals(command.TokenId, CurrentExecutingCommand.TokenId, StringComparison.InvariantCultureIgnoreCase))
                {
                    logger.DebugFormat("Command '{0}' with tokenId '{1}' executing now. Skip this command", command.Code, command.TokenId);
                    return;
                }

                // prevent sending refresh command when refresh command already enqueued
                if ((command.Code == "CODE_REFRESH" && _queue.Any(c => c.Code == "CODE_REFRESH")) || 
                    (command.Code == "CODE_CLOSESESSION" && _queue.Any(c => c.Code == "CODE_CLOSESESSION")))
                {
                    logger.DebugFormat("'{0}' command skiped", command.Code);
                    return;
                }

                _queue.Enqueue(command);
                logger.DebugFormat("New command added to queue. Detail: {0}", command);
            }
        }

        void LoadCommandExtensions(IWin32Window window)
        {
            // Wraps the one extension returned by the manager in an array.
            var extensions = new [] {_extensionManager.GetExtension<IClientSTSCommandExecuterExtension>()};

            if (extensions == null)
            {
                logger.Error("There are no command extensions found");
                return;
            }

            _commandExtensions = extensions.ToArray();
            foreach (
                    IClientSTSCommandExecuterExtension extension in
                        _commandExtensions.Where(extension => extension != null))
            {
                // Each non-null extension gets the shared services and the window. It also gets
                // ObtainClientSettings as a method, so it can fetch fresh settings without
                // touching _clientSettings.
                extension.Initialize(_controlClient, _clientManager, ObtainClientSettings, window, _tokenService, _cryptoService);
                // These four subscriptions route the extension's refresh requests, timer changes,
                // token updates and new commands back into this dispatcher.
                extension.OnRefreshTokens += ExtensionOnOnRefreshTokens;
                extension.OnSetTimerRefreshSettings += ExtensionOnOnSetTimerRefreshSettings;
                extension.OnTokenUpdate += ExtensionOnOnTokenUpdate;
                extension.OnAddCommand += ExtensionOnOnAddCommand;
            }

            logger.DebugFormat("There are {0} command extensions found", extensions.Count());
        }

        void InitializeSessionEvent()
        {
            // Subscribes to session switches only when the config enables unlock handling.
            bool handleSessionUnlock = _config.IsOnSessionUnlockEnabled;

            logger.DebugFormat("SessionUnlock handling status is '{0}'", handleSessionUnlock);

            if (!handleSessionUnlock)
                return;

            try
            {
                logger.Debug("Subscribing to SystemEvents.SessionSwitch...");
                
                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;

                logger.Debug("Subscribed successfully");
            }
            catch (Exception e)
            {
                // Only InvalidOperationException and ExternalException are wrapped with a message.
                // Anything else passes through unchanged, and either way the constructor fails.
                if (!(e is InvalidOperationException || e is ExternalException))
                    throw;

                logger.ErrorFormat("Subscribing to SystemEvents.SessionSwitch failed. Message: {0}", e.Message);
                throw new Exception(string.Format("Subscribing to SystemEvents.SessionSwitch failed. Message: {0}", e.Message), e);
            }
        }

        void InitializeTimerEvent()
        {
            _timerEnabled = _config.IsOnTimerEventEnabled;


            logger.DebugFormat("Timer handling status is '{0}'", _timerEnabled.ToString());

            if (!_timerEnabled)
                return;

            // The executor starts with whatever the period fields hold now. Each later
            // RefreshClientSettings reconfigures it with the profile values.
            _periodicExecutor = new TwoPeriodicExecutor(new TwoPeriodicExecutorSettings
                                                          {
                                                              Interval = _normalTimerWaitPeriod,
                                                              FastInterval = _fastTimerWaitPeriod
                                                          });

            // TimerEvent runs on every tick and only queues a refresh.
            _periodicExecutor.Run(TimerEvent);
            _periodicExecutor.SwitchMode(PeriodicMode.Normal);
            
            logger.DebugFormat("Timer run with {0} timeout", _normalTimerWaitPeriod);
        }

        void InitializeDeviceDetectorEvent()
        {
            // The detector comes from a factory. Its handlers attach after the 100 ms pause in
            // SubscribeDeviceDetector.
            _deviceDetector = DeviceDetector.GetDeviceDetector();
            SubscribeDeviceDetector();

            logger.Debug("Device detector has been initialized");
        }

        void CardRemoved()
        {
            logger.Debug("Card removed..");

            AddCardChangedCommand("CardRemoved");
        }

        void CardInserted()
        {
            logger.Debug("Card inserted..");

            AddCardChangedCommand("CardInserted");
        }

        /// <summary>
        /// The reason records which card event caused the refresh. The token id stays null, and at
        /// most one refresh waits in the queue anyway.
        /// </summary>
        void AddCardChangedCommand(string reason)
        {
            AddNewCommand(new ClientCommand(ECommandSource.DeviceDetector, "CODE_REFRESH", reason));
        }

        [Trace]
        void TimerEvent()
        {
            // Copied once, so the log line and the decision see the same value.
            bool enableMonitoring = _enableMonitoring;
            logger.DebugFormat("EnableMonitoring: {0}", enableMonitoring);

            // While monitoring is off, ticks queue nothing.
            if (enableMonitoring)
            {
                AddNewCommand(new ClientCommand(ECommandSource.Timer, "CODE_REFRESH"));
            }
            else
            {
                logger.Debug("Skip command because monitoring disabled");
            }
        }

        /// <summary>
        /// Handle session switch events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SystemEvents_SessionSwitch(Object sender, SessionSwitchEventArgs e)
        {
            logger.DebugFormat("SystemEvents_SessionSwitch handler called. e.Reason: {0}", e.Reason);

            // Only lock and unlock change anything. Other reasons are logged and ignored.
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    // The monitor loop stops dequeuing while this flag is set.
                    _sessionLocked = true;
                    break;

                case SessionSwitchReason.SessionUnlock:
                    _sessionLocked = false;
                    // Clears the lock flag first, so the loop is released before any unlock
                    // refresh is queued.
                    HandleSessionUnlock();
                    break;
            }
        }

        /// <summary>
        /// Queues a SessionUnlock refresh only when the profile asks for sync after unlock. Null
        /// settings or a null profile are only logged.
        /// </summary>
        void HandleSessionUnlock()
        {
            if (_clientSettings != null)
            {
                if (_clientSettings.ClientProfileSettings != null)
                {
                    if (_clientSettings.ClientProfileSettings.RunSyncAfterSessionUnlocked)
                    {
                        AddNewCommand(new ClientCommand(ECommandSource.SessionUnlock, "CODE_REFRESH"));
                    }
                    else
                    {
                        logger.Debug("m_ClientSettings.ClientProfileSettings is false");
                    }
                }
                else
                {
                    logger.Debug("m_ClientSettings.ClientProfileSettings is null");
                }
            }
            else
            {
                logger.Debug("m_ClientSettings is null");
            }
        }

        #endregion

        ~EventDispatcher()
        {
            logger.Debug("Finalize. Let's stop monitor thread.");

            // Cancellation is the only way the monitor loop ends normally. The loop notices it at
            // its next check, within about half a second.
            _taskCancellation.Cancel();

            logger.Debug("m_TaskCancellation.Cancel() done.");
        }
    }
}
