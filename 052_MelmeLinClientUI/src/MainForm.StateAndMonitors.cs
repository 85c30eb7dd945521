/*
 * Turns connection-state reports into UI changes. UpdateControls compares the current StateInfo
 * with the last one, for both the client service and the server. On every report it refreshes
 * labels, the tokens container's error or message and the event dispatcher's monitoring and server
 * flag; balloon tips and event log records appear only for certain transitions. The file also
 * holds a confirmed session close, a method-failure logger that skips repeated equal errors,
 * starters for four monitors and two label setters.
 */
using System;
using System.Windows.Forms;

using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.StateManager;

using MelmeLin.Transport.STS;


using SYRERIX.Common.UI;

using log4net;

using SYRERIX.Common;

using Messages = MelmeLin.Client.UI.Localization.Messages;
using MelmeLin.Common.UI.Extensions;

namespace MelmeLin.Client.UI
{
    public partial class MainForm : SPIForm, IClientUIExtensionSite, IDisposable
    {
        #region ThreadStart routines
        private void UpdateControls(StateInfo currentState, StateInfo lastState)
        {
            Helpers.CheckNull(currentState, "currentState");
            Helpers.CheckNull(lastState, "lastState");

            Logger.DebugFormat("Current state - '{0}'", currentState);
            Logger.DebugFormat("Last state - '{0}'", lastState);

            string dispStr;
            
            switch (currentState.ConnectedToService)
            { 
                case EConnectionState.No:

                    SetLabelsNA(Messages.E_EAP_AGENT_STATE_NOT_CONNECTED); 
                    
                    this.tokensContainer.SetError(Messages.E_EAP_AGENT_CLIENTSERVICE_UNAVALIABLE);

                    // Only a change from Unknown or Yes to No suspends monitoring, shows the
                    // balloon and writes the log record. If the last state was also No, these
                    // steps are skipped, so a lasting outage is reported once.
                    switch (lastState.ConnectedToService)
                    {
                        case EConnectionState.Unknown:
                        case EConnectionState.Yes:
                        {
                            CurrentContext.EventDispatcher.SuspendMonitoring();
                            
                            ShowSmartBalloonTip(Messages.E_EAP_AGENT_BALLOON_CLIENTSERVICE_DISCONNECTED, ToolTipIcon.Error);


                            // The cast to RemoteClientBase gets the service URL for the log text;
                            // if Proxy.Client is some other type, the cast throws
                            // InvalidCastException.
                            dispStr = string.Format(Messages.E_EAP_AGENT_EVENTLOG_CLIENTSERVICE_DISCONNECTED,
                                ((MelmeLin.Common.WCF.RemoteClientBase)Proxy.Client).Url);
                            AddRecordToEventlog(ToolTipIcon.Error, dispStr);
                            break;
                        }
                    }

                    // Called on every No report, whatever the last state was, using this form as
                    // the sender and empty event args.
                    UpdateManagerOnManualUpdateClientCheckFinished(this, EventArgs.Empty);

                    break;
                case EConnectionState.Yes:
                    UpdateClientServiceStatusInfo(currentState); 

                    // Unknown to Yes, as on a first report, passes silently; only a recovery from
                    // No shows the balloon and log record.
                    if (lastState.ConnectedToService == EConnectionState.No)
                    {
                        ShowSmartBalloonTip(Messages.E_EAP_AGENT_BALLOON_CLIENT_SERVICE_CONNECTED, ToolTipIcon.Info);
                        AddRecordToEventlog(ToolTipIcon.Info, Messages.E_EAP_AGENT_BALLOON_CLIENT_SERVICE_CONNECTED);
                    }

                    // Resumes monitoring on every Yes report, not only on transitions.
                    CurrentContext.EventDispatcher.ResumeMonitoring();

                    tokensContainer.RemoveError();
                    tokensContainer.HideStaticMessage();

                    switch (currentState.ConnectedToServer)
                    {
                        case EConnectionState.Yes:
                            SetServerConnectedLabel(Messages.E_EAP_AGENT_SERVER_CONNECTION_HAVE);
                            SetServerNodeLabel(currentState.ServerName);

                            // The dispatcher's server flag is set to true only while a session is
                            // open; otherwise it keeps its old value.
                            if (CurrentContext.SessionManager.Session == Extensibility.SessionManager.ESessionState.Opened)
                                CurrentContext.EventDispatcher.ConnectedToServer = true;


                            // Unknown to Yes is only logged. No to Yes also shows a balloon and
                            // refreshes the dispatcher; the check after this switch then refreshes
                            // it a second time.
                            switch (lastState.ConnectedToServer)
                            {
                                case EConnectionState.Unknown:
                                    AddRecordToEventlog(ToolTipIcon.Info, Messages.E_EAP_AGENT_BALLOON_SERVER_CONNECTON_RESTORED);

                                    break;
                                case EConnectionState.No:
                                    ShowSmartBalloonTip(Messages.E_EAP_AGENT_BALLOON_SERVER_CONNECTON_RESTORED, ToolTipIcon.Info);
                                    AddRecordToEventlog(ToolTipIcon.Info, Messages.E_EAP_AGENT_BALLOON_SERVER_CONNECTON_RESTORED);  
                                    CurrentContext.EventDispatcher.Refresh(false);
                                    break;
                            }

                            break;
                        case EConnectionState.No:
                            SetServerConnectedLabel(Messages.E_EAP_AGENT_SERVER_CONNECTION_DOESNTHAVE);
                            SetServerNodeLabel(Messages.E_EAP_AGENT_NA);

                            CurrentContext.EventDispatcher.ConnectedToServer = false;


                            // The warning balloon and log record appear only for Yes to No. A
                            // repeated No only resets the labels and the flag.
                            if (lastState.ConnectedToServer == EConnectionState.Yes)
                            {
                                ShowSmartBalloonTip(Messages.E_EAP_AGENT_BALLOON_SERVER_DISCONNECTED, ToolTipIcon.Warning);
                                AddRecordToEventlog(ToolTipIcon.Warning, Messages.E_EAP_AGENT_MODE_DESC_NOTCONNECTED);
                            }
                            break;
                    }

                    // No refresh when the last server state is Unknown, as on the first report
                    // after connecting to the service.
                    if (lastState.ConnectedToServer != EConnectionState.Unknown)
                    {
                        CurrentContext.EventDispatcher.Refresh(false); 
                    }

                break;
            }




            // Update menu items are enabled only for a Yes service state. A ConnectedToService
            // value other than No or Yes matches no case above, and the items are disabled.
            bool isContextPermitted = currentState.ConnectedToService == EConnectionState.Yes;

            ToggleUpdateMenuItems(isContextPermitted);
        }

        /// <summary>
        /// The service status label uses the proxy's localized name. A missing workstation auth
        /// state shows the NA text instead of a converted enum value.
        /// </summary>
        private void UpdateClientServiceStatusInfo(StateInfo status)
        {
            lbClientServiceStatus.Text = Proxy.GetLocalName(status.ServiceStatus);
            lbStationAuthState.Text = status.WorkstationAuthState.HasValue
                ? MelmeLin.Common.Localization.LocalizedEnumConverter.ConvertToString(status.WorkstationAuthState.Value)
                : Messages.E_EAP_AGENT_NA;
        }
        
        private void CloseSession()
        {
            {
                // Nothing happens unless the user answers Yes. Even then, the session is closed
                // and the labels set to Closed only if the session is currently Opened.
                if (MessageBox.Show(Messages.E_EAP_AGENT_CLOSESESSION_PROMPT,
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.Yes)
                {
                    if (CurrentContext.SessionManager.Session == Extensibility.SessionManager.ESessionState.Opened)
                    {
                        CurrentContext.EventDispatcher.CloseSession();
                        
                        UpdateSessionLabels(Extensibility.SessionManager.ESessionState.Closed);    
                    }   
                }
            }
        }
        
        private void StartSessionManager()
        {
            CurrentContext.SessionManager.Start();
        }

        private void WsClientOnInvokeFailed(object sender, MethodErrorEventArgs args)
        {
            // Logs the first failure, then only failures that are not Equal to the one stored
            // last. For example, failures A, A, B, A give three records: A, B, A.
            if (_lastMethodErrorInfo == null)
            {
                _lastMethodErrorInfo = args;
                AddRecordToEventlog(ToolTipIcon.Error, string.Format(Messages.E_EAP_AGENT_METHOD_INVOKE_FAILED, args.MethodName, SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(args.Error)));
            }
            else if (!_lastMethodErrorInfo.Equals(args))
            {
                _lastMethodErrorInfo = args;
                AddRecordToEventlog(ToolTipIcon.Error, string.Format(Messages.E_EAP_AGENT_METHOD_INVOKE_FAILED, args.MethodName, SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(args.Error)));
            }
        }
        
        /// <summary>
        /// Each monitor starter just calls Start on its monitor field. Calling them in the right
        /// order is up to the caller.
        /// </summary>
        private void StartConnectivityMonitor()
        {
            _monitor.Start(); 
        }

        private void StartChangeCredentialMonitor()
        {
            _changeCredentialsMonitor.Start();
        }

        private void StartWorkstationCommandMonitor()
        {
            _workstationCommandMonitor.Start();
        }

        private void StartUpdateMonitor()
        {
            _updateMonitor.Start();
        }
        #endregion

        #region Helper routines
        #region Control Text setters
        /// <summary>
        /// Called by UpdateControls with a localized connection text.
        /// </summary>
        private void SetServerConnectedLabel(string text)
        {
            lbServerConnected.Text = text;
        }

        private void SetServerNodeLabel(string text)
        {
            lblServerNodeValue.Text = text;
        }
        #endregion
        #endregion
    }
}
