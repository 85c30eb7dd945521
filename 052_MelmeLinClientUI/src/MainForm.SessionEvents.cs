/*
 * Reacts to session-manager and event-dispatcher events on the main form. When the session state
 * changes, the handler reads the state from CurrentContext.SessionManager and updates the labels.
 * It then notifies an optional command-executer extension, pushes the user session to Proxy.Client
 * and sets the dispatcher's connection flag and refresh mode. Finally it updates the title, auth
 * info, balloon tips and tray animation for the new state. The Proxy.Client calls run in lambdas
 * given to Helpers.ActionAsyncAndSafe, and each lambda catches and logs its own exceptions. The
 * auth-dialog handler keeps _isShowAuthDialog and the tray menu's enabled state in step.
 */
using System;
using System.Windows.Forms;

using log4net;
using PostSharp.Aspects;

using MelmeLin.Common;
using MelmeLin.Client.UI.Aspects;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.StateManager;
using MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Client.UI.Localization;

using SYRERIX.Common.UI;
using MelmeLin.Common.UI.Extensions;
using MelmeLin.Admin.Interfaces.Actions.Sync;

namespace MelmeLin.Client.UI
{
    /////////////////////////////////////////////////////////////////////////////////

    public partial class MainForm : SPIForm , IClientUIExtensionSite
    {
        /////////////////////////////////////////////////////////////////////////////

        [LogActionAspect]
        private void SessionManagerOnSessionStateChanged(object sender, SessionStateErrorArgs args)
        {
            // The state comes from the session manager rather than from args, so both switches
            // below act on the manager's current value.
            var sessionState = CurrentContext.SessionManager.Session;

            UpdateSessionLabels(sessionState);

            // The extension is optional; when none is registered the notification is skipped.
            var participator = Proxy.ExtensionManager.GetExtension<IClientSTSCommandExecuterExtension>();
            if (participator != null)
            {
                participator.SessionStateChanged(sessionState);
            }

            // This runs for every state; the Opened and Closed branches below call SetUserSession
            // again with the same args.
            SetUserSession(args);

            if (CurrentContext.EventDispatcher != null)
            {
                // True only in Opened; Opeinig, Closing and Closed all set the flag to false.
                CurrentContext.EventDispatcher.ConnectedToServer = sessionState == ESessionState.Opened;

                // Closed and Closing refresh with true, Opened with false, and Opeinig does
                // nothing; any other enum value throws NotImplementedException, but only when an
                // EventDispatcher exists.
                switch (sessionState)
                {
                    case ESessionState.Opeinig:
                        break;
                    case ESessionState.Closed:
                        CurrentContext.EventDispatcher.Refresh(true);
                        break;
                    case ESessionState.Closing:
                        CurrentContext.EventDispatcher.Refresh(true);
                        break;
                    case ESessionState.Opened:
                        CurrentContext.EventDispatcher.Refresh(false);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            // States not listed here, such as Closing, get no title, balloon or animation change.
            switch (sessionState)
            {
                case ESessionState.Opened:
                    // In Opened, args is cast to SessionAuthInfoEventArgs; a null AuthInfo puts
                    // MainForm_Unknown in the title and balloon, while SetAuthInfo receives null.
                    SetTitle(
                        ((SessionAuthInfoEventArgs)args).AuthInfo != null
                            ? ((SessionAuthInfoEventArgs)args).AuthInfo.FullName
                            : Messages.MainForm_Unknown);

                    SetAuthInfo(((SessionAuthInfoEventArgs)args).AuthInfo);

                    var message =
                        string.Format(
                            Messages.MainForm_SessionOpenedPattern,
                            ((SessionAuthInfoEventArgs) args).AuthInfo != null
                                ? ((SessionAuthInfoEventArgs) args).AuthInfo.UserName
                                : Messages.MainForm_Unknown);
                    ShowSmartBalloonTip(message, ToolTipIcon.Info);

                    StopTrayAnimation();

                    SetUserSession(args);

                    break;

                case ESessionState.Closed:
                    SetTitle(string.Empty);
                    SetAuthInfo(null);

                    StopTrayAnimation();

                    SetUserSession(args);

                    m_LastSyncReport = null;

                    // Without an error, a cancel with a non-empty reason shows a warning, a cancel
                    // without a reason shows nothing, and a normal close shows the info balloon.
                    if (args.Error == null)
                    {
                        if (args.Canceled)
                        {
                            if (!string.IsNullOrEmpty(args.CancelReason))
                            {
                                ShowSmartBalloonTip(
                                    string.Format(Messages.MainForm_SessionNotOpenedPattern, args.CancelReason),
                                    ToolTipIcon.Warning);
                            }
                        }
                        else
                        {
                            ShowSmartBalloonTip(Messages.MainForm_SessionClosed, ToolTipIcon.Info);
                        }
                    }
                    else
                    {
                        // True only when the open was requested with reason ByAppStart; it is
                        // passed as the last argument of ShowSmartBalloonTip in both error cases.
                        var logOnError = args.OpenSessionReason.HasValue && args.OpenSessionReason.Value == EOpenSessionReason.ByAppStart;

                        // A LastState of Opeinig means the failure happened while logging on, so
                        // the logon-error pattern is used; any other previous state uses the
                        // session-closed pattern.
                        if(args.LastState == ESessionState.Opeinig)
                            ShowSmartBalloonTip(
                                string.Format(Messages.MainForm_LogonErrorPattern, args.Error.Message),
                                ToolTipIcon.Warning,
                                args.Error, false, logOnError);
                        else
                            ShowSmartBalloonTip(
                                string.Format(Messages.MainForm_SessionClosedPattern, args.Error.Message),
                                    ToolTipIcon.Warning, args.Error, false, logOnError);

                    }

                    break;

                case ESessionState.Opeinig:
                    // The animation started here is stopped by the Opened or Closed branch.
                    StartTrayAnimation();
                    break;
            }
        }

        [LogActionAspect]
        private void SetUserSession(SessionStateErrorArgs args)
        {
            Helpers.ActionAsyncAndSafe(() =>
            {
                try
                {
                    // Opened without AuthInfo, Opeinig and Closing make no call, so the server
                    // keeps its last value; Closed clears it with null.
                    if (args.CurrentState == ESessionState.Opened && args.AuthInfo != null)
                    {
                        Proxy.Client.SetUserSession(args.AuthInfo.UserExternalId);
                    }
                    else if (args.CurrentState == ESessionState.Closed)
                    {
                        Proxy.Client.SetUserSession(null);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error on SetUserSession.", ex);
                }
            });
        }

        [LogActionAspect]
        private void SetCurrentServerName(StateInfo currentState)
        {
            Helpers.ActionAsyncAndSafe(() =>
            {
                try
                {
                    // Nothing is sent while the service is unreachable; with the service reachable
                    // but no server, an empty name is sent.
                    if (currentState.ConnectedToService == EConnectionState.Yes)
                    {
                        if (currentState.ConnectedToServer == EConnectionState.Yes)
                        {
                            Proxy.Client.SetConnectedServerName(currentState.ServerName);
                        }
                        else
                        {
                            Proxy.Client.SetConnectedServerName(string.Empty);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error on SetCurrentServerName", ex);
                }
            });
        }

        [LogActionAspect]
        private void SessionManagerOnAuthDialogStateChanged(object sender, AuthDialogStateEventArgs args)
        {
            // The tray context menu is disabled while the auth dialog is visible and re-enabled
            // when it closes.
            _isShowAuthDialog = args.Visible;
            contextMenuTray.Enabled = _isShowAuthDialog == false;
        }

        [LogActionAspect]
        [Invoke]
        private void EventDispatcherOnExtensionInfoHandler(object sender, ExtensionInfoEventArgs e)
        {
        }

        [LogActionAspect]
        private void EventDispatcherOnRefreshStoppedHandler(object sender, EventArgs eventArgs)
        {
            // StopAnimation has an empty body, so this handler only passes through the aspects on
            // that method.
            StopAnimation();
        }

        [LogActionAspect]
        [Invoke]
        private void StopAnimation()
        {
        }

        [LogActionAspect]
        [Invoke]
        private void EventDispatcherOnRefreshStartedHandler(object sender, EventArgs eventArgs)
        {
        }

        [LogActionAspect]
        [Invoke]
        private void EventDispatcherOnBackgroundActionStoppedHandler(object sender, EventArgs e)
        {
        }

        [LogActionAspect]
        [Invoke]
        private void EventDispatcherOnBackgroundActionStartedHandler(object sender, EventArgs eventArgs)
        {
        }
    }
}
