/*
 * Sets up the main form's background helpers and reacts to session manager events. The Init
 * methods create the workstation command, update and credential-change monitors, subscribe the
 * form's handlers to the update manager and event dispatcher, build the tray icon and copy refresh
 * intervals from Proxy into fields. Each Init method catches and logs its own exception, so a
 * failing step leaves its field unset or its handlers unsubscribed without stopping a caller that
 * runs the next step. The session handlers write event-log records, queue notifications for
 * sending, and clear or refresh the form's session state.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
using MelmeLin.Client.UI.Localization;
using MelmeLin.Common;
using MelmeLin.Common.UI.Extensions;
using MelmeLin.Transport;
using SYRERIX.Common.UI;
using log4net;
using Microsoft.TeamFoundation.Samples.Ticker;

namespace MelmeLin.Client.UI
{
    public partial class MainForm : SPIForm, IClientUIExtensionSite
    {
        /// <summary>
        /// Builds the workstation command monitor with a fixed 5000 ms timeout and the Proxy's
        /// client and extension manager. If Proxy or construction throws, the error is logged and
        /// _workstationCommandMonitor is not assigned.
        /// </summary>
        private void InitWorkstationCommandMonitor()
        {
            try
            {
                var settings = new WorkstationCommandMonitorSettings
                {
                    Timeout = 5000,
                    Client = Proxy.Client,
                    ExtensionManager = Proxy.ExtensionManager
                };
                _workstationCommandMonitor = new WorkstationCommandMonitor(settings);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitUpdateMonitor()
        {
            try
            {
                // The wait timeout comes from configuration rather than being fixed here.
                var settings = new UpdateMonitorSettings
                {
                    Timeout = Config.UpdateMonitorWaitTimeout
                };
                _updateMonitor = new UpdateMonitor(settings);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitUpdateManager()
        {
            try
            {
                // Subscribing with += adds a handler each time, so calling this method twice would
                // run every update handler twice per event.
                CurrentContext.UpdateManager.OnUpdateReady += UpdateManagerOnUpdateReady;
                CurrentContext.UpdateManager.OnUpdateError += UpdateManagerOnUpdateError;
                CurrentContext.UpdateManager.OnNoUpdates += UpdateManagerOnNoUpdates;
                CurrentContext.UpdateManager.OnManualUpdateCheckFinished += UpdateManagerOnManualUpdateClientCheckFinished;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitChangeCredentialsMonitor()
        {
            try
            {
                // 15 seconds converts to 15000 milliseconds, the integer the monitor constructor
                // takes.
                var timeout = TimeSpan.FromSeconds(15);
                int iTimeout = Convert.ToInt32(timeout.TotalMilliseconds);
                Logger.DebugFormat("ChangeCredentialsMonitor timeout: {0} milliseconds", iTimeout);

                // The monitor is given CheckTokensForChangeCredentials as its callback, so each
                // check it runs passes its token array to that method.
                _changeCredentialsMonitor = new ChangeAppletCredentialsMonitor(iTimeout, CheckTokensForChangeCredentials);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        public void InitSecurityProtocol()
        {
            try
            {
                // Applies the configured security protocol through the helper, which receives the
                // logger as well.
                SecurityProtocolHelper.EnableSecurityProtocol(Logger, Config.SecurityProtocol);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        /// <summary>
        /// Callback for the credential-change monitor. A null array makes Any throw, and that
        /// exception is caught and logged like any other.
        /// </summary>
        private void CheckTokensForChangeCredentials(MetaToken[] tokens)
        {
            try
            {
                // An empty token array ends the check without contacting the extension.
                if (!tokens.Any())
                {
                    return;
                }

                // GetExtension's result is used directly; any exception from the lookup or the
                // call is caught and logged below. ECommandSource.Timer marks the check as coming
                // from the monitor's timer.
                Proxy.ExtensionManager.GetExtension<IClientSTSCommandExecuterExtension>().CheckTokensForChangeAppletCredentials(
                    tokens,
                    ECommandSource.Timer,
                    CurrentContext.EventDispatcher.GetClientSettings());
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitSysTray()
        {
            try
            {
                m_SysTray = new SysTray(notifyTrayIcon);
                // The tray is given the sync progress image sequence to animate.
                var clip = Images.SyncProgress;
                m_SysTray.SetAnimationClip(clip);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitConnectivityTimeout()
        {
            try
            {
                // The interval is copied once here, so later changes to
                // Proxy.ConnectivityRefreshInterval do not reach m_RefreshConnectivityTimeout.
                m_RefreshConnectivityTimeout = Proxy.ConnectivityRefreshInterval;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitSessionTimeout()
        {
            try
            {
                // Copied once, like the connectivity interval.
                m_RefreshSessionTimeout = Proxy.SessionRefreshInterval;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void InitEventDispatcher()
        {
            try
            {
                // Like the update manager hookup, each call adds another subscription per event,
                // so this should run only once.
                CurrentContext.EventDispatcher.OnExtensionInfo += EventDispatcherOnExtensionInfoHandler;
                CurrentContext.EventDispatcher.OnUpdateTokens += EventDispatcherOnUpdateTokens;
                CurrentContext.EventDispatcher.OnTalRefreshError += EventDispatcherOnTalRefreshError;
                CurrentContext.EventDispatcher.OnTalRefreshSuccess += EventDispatcherOnTalRefreshSuccess;
                CurrentContext.EventDispatcher.OnBackgroundActionStarted += EventDispatcherOnBackgroundActionStartedHandler;
                CurrentContext.EventDispatcher.OnBackgroundActionStopped += EventDispatcherOnBackgroundActionStoppedHandler;
                CurrentContext.EventDispatcher.OnRefreshStarted += EventDispatcherOnRefreshStartedHandler;
                CurrentContext.EventDispatcher.OnRefreshStopped += EventDispatcherOnRefreshStoppedHandler;
                CurrentContext.EventDispatcher.OnConnectedDisconnected += EventDispatcherOnConnectedDisconnected;
                CurrentContext.EventDispatcher.OnManualUpdateClient += EventDispatcherOnManualUpdateClient;
                CurrentContext.EventDispatcher.OnManualUpdateClientCheckStarted += EventDispatcherOnManualUpdateClientCheckStarted;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void SessionManagerOnSessionNotify(object sender, SessionNotifyEventArgs args)
        {
            try
            {
                // The event-log record is written first. If it throws, the outer catch logs the
                // error and no notification is queued.
                AddRecordToEventlog(args.IconType, args.FormatedMessage);

                // The inner try keeps notification failures separate, so an error here is logged
                // after the event-log record has already been written.
                try
                {
                    // Both codes stay 0 when the action or icon matches no case below.
                    int type = 0;
                    int eventType = 0;
                    // Maps the session action to a type code: Closed gives 8, OpenFailed 9 and
                    // Opened 7.
                    switch (args.SessionAction)
                    {
                        case ESessionAction.Closed:
                            type = 8;
                            break;
                        case ESessionAction.OpenFailed:
                            type = 9;
                            break;
                        case ESessionAction.Opened:
                            type = 7;
                            break;
                    }

                    // None and Info both give event type 1, Warning gives 2 and Error gives 4.
                    switch (args.IconType)
                    {
                        case ToolTipIcon.None:
                            eventType = 1;
                            break;
                        case ToolTipIcon.Error:
                            eventType = 4;
                            break;
                        case ToolTipIcon.Info:
                            eventType = 1;
                            break;
                        case ToolTipIcon.Warning:
                            eventType = 2;
                            break;
                    }

                    // UserExternalId is filled only for an Opened action and is null otherwise.
                    // The event's arguments and error are copied straight across.
                    Notification notification = new Notification()
                    {
                        EventCategotyCode = EventCategoriesMap.CLIENT_UI,
                        UserExternalId = args.SessionAction == ESessionAction.Opened ? GetAuthUserExternalId() : null,
                        Type = type,
                        Arg1 = args.Arg1,
                        Arg2 = args.Arg2,
                        Arg3 = args.Arg3,
                        Arg4 = args.Arg4,
                        EventType = eventType,
                        ExceptionDetails = args.Error
                    };

                    // The lock guards the shared pending list against other code that locks the
                    // same list while the notification is added.
                    lock (m_NotificationsToSend)
                    {
                        m_NotificationsToSend.Add(notification);
                    }

                    // Sending is attempted right after queuing, outside the lock.
                    SendLocalNotifications();
                }
                catch (Exception error)
                {
                    Logger.Error(error);
                }
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void SessionManagerOnSessionDisabled(object sender, EventArgs args)
        {
            try
            {
                // Disables sessions and drops the last sync report, so nothing from the disabled
                // sessions is kept.
                DisableSessions();
                m_LastSyncReport = null;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void SessionManagerOnSessionEnabled(object sender, SessionCurrentStateEventArgs args)
        {
            try
            {
                UpdateSessionLabels(args.CurrentState);
                // A null AuthInfo sets an empty title instead of the user's full name; SetAuthInfo
                // still receives the null.
                SetTitle(args.AuthInfo != null ? args.AuthInfo.FullName : string.Empty);
                SetAuthInfo(args.AuthInfo);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }
    }
}
