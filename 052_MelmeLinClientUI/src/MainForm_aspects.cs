/*
 * Handles the main form's tray messages, status reset and update workflow, and pushes session and
 * server state to the proxy client. ShowTrayNotification logs each message and records any
 * exception. It then shows either a modal error box or a tray balloon. The update handlers report
 * their results through ShowSmartBalloonTip and coordinate through shared fields:
 * _showUpdateDialog blocks re-entry and keeps the check menu disabled,
 * _manualUpdateCheckInProgress tracks a manual check, _lastState holds the last connection state
 * and _closed stops service calls after the form closes. Two small nested classes each hold a
 * captured value and forward it to Proxy.Client, logging any failure instead of throwing.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Windows.Forms;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.StateManager;
using MelmeLin.Client.UI.Localization;
using MelmeLin.Common.UI;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using log4net;
using PostSharp.Aspects;
using EConnectionState = MelmeLin.Client.UI.Extensibility.StateManager.EConnectionState;

namespace MelmeLin.Client.UI
{
	public partial class MainForm
	{
		[Trace]
		void ShowTrayNotification(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon, Exception ex, bool explicitShow, bool calledByUser)
		{
			// When an exception is supplied, it is stored as the last error and logged with its
			// type name and message; otherwise only the text is logged.
			if (ex != null)
			{
				SetLastError(tipText, ex);
				Logger.DebugFormat("Showing Balloon tip with exception '{0}': Text={1}, Exception.Message={2}", ex.GetType().Name, tipText, ex.Message);
			}
			else
			{
				Logger.DebugFormat("Showing Balloon tip: {0}", tipText);
			}

			// A modal error box replaces the balloon only when all three hold: an exception
			// exists, the show is explicit and the user triggered it. The return skips the balloon
			// entirely.
			if (ex != null && explicitShow && calledByUser)
			{
				// A MessageSecurityException that wraps a FaultException shows the inner fault and
				// its own message instead of tipText.
				if (ex is MessageSecurityException && (ex.InnerException != null &&
				    ex.InnerException is FaultException))
				{
					ErrorMessageBox.Show(this, ex.InnerException, ex.InnerException.Message, tipTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					ErrorMessageBox.Show(this, ex, tipText, tipTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (CanShowBaloon(tipIcon))
			{
				// The exception, or null, replaces whatever the tray icon's Tag held before the
				// balloon appears.
				notifyTrayIcon.Tag = ex;
				notifyTrayIcon.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);
			}
		}

		[Trace]
		[OnGUIThread]
		void ResetStatusLabels(string clientState)
		{
			// Every status field falls back to the not-available text.
			lbClientServiceStatus.Text = Messages.E_EAP_AGENT_NA;
			lbServerConnected.Text = Messages.E_EAP_AGENT_NA;
			lbStationStatus.Text = Messages.E_EAP_AGENT_NA;
			lbUserStatus.Text = Messages.E_EAP_AGENT_NA;
			lmClientMode.Text = Messages.E_EAP_AGENT_NA;
			labelStatusDescription.Text = Messages.E_EAP_AGENT_MODE_DESC_NA;
			lblServerNodeValue.Text = Messages.E_EAP_AGENT_NA;
			// The session link and label are both shown in the Closed state.
			llOpenCloseSession.Text = GetLinkSessionManageString(Extensibility.SessionManager.ESessionState.Closed);
			lbSession.Text = GetSessionStateString(Extensibility.SessionManager.ESessionState.Closed);
			lbAccountSystem.Text = Messages.E_EAP_AGENT_NA;
			lbUser.Text = Messages.E_EAP_AGENT_NA;
			lblAuthType.Text = Messages.E_EAP_AGENT_NA;
			lbStationAuthState.Text = Messages.E_EAP_AGENT_NA;
			// The format holds four parts ({0}{1}{2}{3}); the last two stay empty.
			TrayToolTip = string.Format(Messages.E_EAP_AGENT_TOOLTIPSTATE_FORMAT,
			                            Messages.E_EAP_AGENT_UNKNOWN,
			                            Messages.E_EAP_AGENT_UNKNOWN, string.Empty, string.Empty);
			llOpenCloseSession.Enabled = false;
		}

		[Trace]
		private void HandleManualUpdateResult(object sender, UpdateInfoEventArgs args)
		{
			// Automatic update notifications and the update menu items stay off while the result
			// is handled. The finally block restores both, even if a dialog or PerformUpdate
			// throws.
			CurrentContext.UpdateManager.DisableUpdateNotification = true;
			ToggleUpdateMenuItems(false);
			try
			{
				UpdateInfo updateInfo = args.UpdateInfo;
				if (updateInfo != null && updateInfo.UpdateRequired)
				{
					menuPerformUpdate.Visible = true;
					menuPerformUpdate.Tag = updateInfo;
					menuPerformUpdate.Text = string.Format(Messages.MainForm_Update_To_Version, updateInfo.Version);
					// Answering No leaves the perform-update item visible with its UpdateInfo in
					// Tag.
					if (MessageBox.Show(this, string.Format(Messages.MainForm_Confirm_ManualUpdate, updateInfo.Version),
					                    Messages.MainForm_Update_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
					    DialogResult.Yes)
					{
						PerformUpdate(updateInfo);
					}
				}
				else
				{
					// This branch covers a null result or one that needs no update. It shows an
					// error balloon if the check failed and a warning otherwise.
					menuPerformUpdate.Visible = false;
					menuPerformUpdate.Tag = null;
					// if there is exception - show error message
					if (args.Exception != null)
					{
						ShowSmartBalloonTip(Messages.MainForm_ManualUpdate_Error, ToolTipIcon.Error, args.Exception,
						                    true, false, true);
					}
					else
					{
						// if there is no update available - inform user.
						ShowSmartBalloonTip(Messages.MainForm_Update_Not_Found, ToolTipIcon.Warning, null, true, false,
						                    true);
					}
				}
			}
			finally
			{
				CurrentContext.UpdateManager.DisableUpdateNotification = false;
				ToggleUpdateMenuItems(true);
			}
		}

		[Trace]
		private void HandleUpdateAvailable(object sender, UpdateInfoEventArgs updateInfoEventArgs)
		{
			UpdateInfo updateInfo = updateInfoEventArgs != null ? updateInfoEventArgs.UpdateInfo : null;
			// While an update dialog is open, any further notification is ignored entirely and is
			// not queued.
			if (!_showUpdateDialog)
			{
				try
				{
					_showUpdateDialog = true;
					ToggleContextMenuItems(false);
					// Tag keeps the info even when no update is required, but the item is then
					// hidden.
					menuPerformUpdate.Visible = (updateInfo != null && updateInfo.UpdateRequired);
					menuPerformUpdate.Tag = updateInfo;
					if (updateInfo != null && updateInfo.UpdateRequired)
					{
						// show optional information
						menuPerformUpdate.Text = string.Format(Messages.MainForm_Update_To_Version, updateInfo.Version);
						ShowSmartBalloonTip(
							string.Format(Messages.MainForm_Update_Is_Available, updateInfo.Version),
							ToolTipIcon.Info, null, false, false, true);
						// notify main form
						ShowClientUIClick(this, EventArgs.Empty);
						// flash main form
						FlashWindow.Flash(this);
						// After Yes, the update info is fetched again from the service, so the
						// offer may no longer stand. If none is required now, an error is shown
						// and the method returns, and the finally block still restores the menu.
						if (MessageBox.Show(
							this, string.Format(Messages.MainForm_Update_Optional_Confirm, updateInfo.Version),
							Messages.MainForm_Update_Title,
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							// The modal dialog can outlive the form, so service calls are skipped
							// once _closed is set.
							if (!_closed)
							{
								updateInfo = Proxy.Client.GetUpdateInfo();
								if (updateInfo == null || !updateInfo.UpdateRequired)
								{
									MessageBox.Show(this, Messages.MainForm_Update_Not_Possible,
									                Messages.MainForm_Update_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
								PerformUpdate(updateInfo);
							}
						}
						else
						{
							if (!_closed)
							{
								// Declining cancels the update in the current Windows user's name.
								CurrentContext.UpdateManager.CancelUpdate(Environment.UserName);
							}
						}
					}
				}
				finally
				{
					ToggleContextMenuItems(true);
					_showUpdateDialog = false;
				}
			}
		}

		[Trace]
		private void HandleUpdateCheckError(object sender, ExceptionEventArgs args)
		{
			menuPerformUpdate.Visible = false;
			menuPerformUpdate.Tag = null;
			// if there is exception - show error message
			if (args.Exception != null)
			{
				// if we have diagnostic state set hints.
				StringBuilder message = new StringBuilder(Messages.MainForm_PerformUpdateCheck_Error);
				// Only one hint is added, and the service connection is checked first. With
				// service No and server No, only the service hint appears. With no known state,
				// the plain message is shown.
				if (_lastState != null)
				{
					if (_lastState.ConnectedToService != EConnectionState.Yes)
					{
						message.Append(" ");
						message.Append(Messages.MainForm_PerformUpdateCheck_CheckServiceConnection);
					}
					else if (_lastState.ConnectedToServer != EConnectionState.Yes)
					{
						message.Append(" ");
						message.Append(Messages.MainForm_PerformUpdateCheck_CheckServerConnection);
					}
				}
				ShowSmartBalloonTip(message.ToString(), ToolTipIcon.Error, args.Exception, false, false, true);
			}
		}

		[Trace]
		private void HandleNoUpdateFound(object sender, EventArgs args)
		{
			ShowSmartBalloonTip(Messages.MainForm_Update_Not_Found, ToolTipIcon.Info, null, false, false, true);
		}

		[Trace]
		private void HandleUpdateCheckFinished(object sender, EventArgs args)
		{
			// The check menu item is re-enabled only when no update dialog is open.
			_manualUpdateCheckInProgress = false;
			_updateMonitor.SetDefaultTimeout();
			menuCheckUpdate.Text = Messages.MainForm_MenuCheckUpdate_Text;
			if (!_showUpdateDialog)
			{
				menuCheckUpdate.Enabled = true;
			}
		}

		[Trace]
		[OnGUIThread]
		private void SetUpdateMenuEnabled(bool enable)
		{
			// Both items need enable to be true and a known state with the service connected.
			// Checking also needs no manual check running. For example, enable true with
			// ConnectedToService No disables both.
			menuPerformUpdate.Enabled = enable && _lastState != null && _lastState.ConnectedToService == EConnectionState.Yes;
			menuCheckUpdate.Enabled = enable && _lastState != null &&  _lastState.ConnectedToService == EConnectionState.Yes && !_manualUpdateCheckInProgress;
		}

		/// <summary>
		/// Captures session event args so ApplySessionUser can run later. An opened session with
		/// auth info sends the user's external id, and a closed session clears it with null. Any
		/// other state, or an opened session without auth info, sends nothing, and failures are
		/// only logged.
		/// </summary>
		private sealed class SessionUserSync
		{
			public Extensibility.SessionManager.SessionStateErrorArgs args;

			internal void ApplySessionUser()
			{
				try
				{
					if (args.CurrentState == Extensibility.SessionManager.ESessionState.Opened && args.AuthInfo != null)
						Proxy.Client.SetUserSession(args.AuthInfo.UserExternalId);
					else if(args.CurrentState == Extensibility.SessionManager.ESessionState.Closed)
						Proxy.Client.SetUserSession(null);
				}
				catch (Exception ex)
				{
					Logger.Error("Error on SetUserSession.", ex);
				}
			}
		}

		/// <summary>
		/// Captures a state snapshot for ApplyConnectedServerName. It sends the server name only
		/// when both service and server are connected, and an empty string when only the service
		/// is. Nothing is sent without a service connection, and failures are only logged.
		/// </summary>
		private sealed class ServerNameSync
		{
			public StateInfo currentState;

			internal void ApplyConnectedServerName()
			{
				try
				{
					if (currentState.ConnectedToService == EConnectionState.Yes)
					{
						if (currentState.ConnectedToServer == EConnectionState.Yes)
						{
							Proxy.Client.SetConnectedServerName(currentState.ServerName);
						}
						else
						{
							Proxy.Client.SetConnectedServerName(String.Empty);
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Error("Error on SetCurrentServerName", ex);
				}
			}
		}
	}
}
