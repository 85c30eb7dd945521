/*
 * Handles the main form's menu items, buttons, link labels and tray balloon clicks, and supplies
 * the stop and unsubscribe helpers for the form's monitors. Session commands all go through
 * CurrentContext.SessionManager: opening calls NeedOpenSession with the ByUser reason, and closing
 * goes through CloseSession. The tray balloon and the last-error menu item both read the shared
 * fields m_LastError, m_LastErrorMessage and m_LastErrorCreated. The About and last-error menu
 * handlers disable their own item while their dialog is up and re-enable it in a finally block.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.UI;
using MelmeLin.Client.UI.Aspects;
using MelmeLin.Client.UI.Extensibility;
using PostSharp.Aspects;
using log4net;
using System.Xml.Linq;

namespace MelmeLin.Client.UI
{
    public partial class MainForm : SYRERIX.Common.UI.SPIForm, Common.UI.Extensions.IClientUIExtensionSite, IDisposable
    {
        #region Private methods

		#region Internal methods

        #region Stop method

        [ExecutionTrace]
        private void StopWorkstationCommandMonitor()
        {
            // If the monitor was never created, the null check makes this call do nothing.
            if (_workstationCommandMonitor != null)
            {
                _workstationCommandMonitor.Stop();
            }
        }

        [ExecutionTrace]
        private void StopSessionManager()
        {
            // The handler is detached before Stop, so the form no longer reacts to session state
            // changes raised while or after the manager stops. Stop is reached through
            // IThreadMonitor, so the cast throws InvalidCastException if the session manager does
            // not implement it.
            CurrentContext.SessionManager.OnSessionStateChanged -= SessionManagerOnSessionStateChanged;
            ((IThreadMonitor)CurrentContext.SessionManager).Stop();
        }

        [ExecutionTrace]
        private void StopUpdateMonitor()
        {
            if (_updateMonitor != null)
            {
                _updateMonitor.Stop();
            }
        }

        #endregion

        #region Unsubscribe event handlers

        [ExecutionTrace]
        private void UnSubscribeConnetcivityMonitorEvents()
        {
            // Only the OnAppStart subscription is removed here, and nothing happens if the monitor
            // was never created.
            if (_monitor != null)
            {
                _monitor.OnAppStart -= MonitorOnAppStart;
            }
        }

        #endregion

        #endregion

        #region Done event handlers


        #region ToolStripQuit Click

        [LogAspect]
        private void toolStripMenuItemQuit_Click(object sender, EventArgs e)
        {
            try
            {
                // The form's own shutdown runs before Application.Exit. If either call throws, the
                // error is logged and HardKill is used instead.
                InternalCloseImpl(false);
                Application.Exit();
            }
            catch (Exception exc)
            {
                Logger.Error("Quit error", exc);
                HardKill();
            }
        }
        #endregion

        #endregion

        #region Session controll

        #region Open session

        [ExecutionTrace]
        private void stripOpenSession_Click(object sender, EventArgs e)
        {
            CurrentContext.SessionManager.NeedOpenSession(Extensibility.SessionManager.EOpenSessionReason.ByUser);
        }
        #endregion

        #region Close session

        [ExecutionTrace]
        private void stripCloseSession_Click(object sender, EventArgs e)
        {
            CloseSession();
        }
        #endregion
        #region Init Link Label
        [ExecutionTrace]
        private void llOpenCloseSession_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            switch (CurrentContext.SessionManager.Session)
            {
                // The opening state counts as open, so a click while a session is still opening
                // closes it. For any state not listed, the click does nothing.
                case Extensibility.SessionManager.ESessionState.Opeinig:
                case Extensibility.SessionManager.ESessionState.Opened:
                    CloseSession();
                    break;
                case Extensibility.SessionManager.ESessionState.Closed:
                    CurrentContext.SessionManager.NeedOpenSession(Extensibility.SessionManager.EOpenSessionReason.ByUser);
                    break;
            }
        }
        #endregion

        #region Show About Form

        [ExecutionTrace]
        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            // The item stays disabled while the dialog is built and shown, and the finally block
            // re-enables it even if either step throws.
            toolStripMenuItemAbout.Enabled = false;
            try
            {
                var about = new AboutBox();
                about.BackgroundImage = Localization.Images.AboutScreen;
                // Extension and module information is read from Proxy.ExtensionManager at click
                // time, so the box lists whatever is loaded at that moment.
                about.Extensions = Proxy.ExtensionManager.GetLoadedExtensionsInfo();
                about.Modules = Proxy.ExtensionManager.GetLoadedModulesInfo();
                about.ShowDialog(this);
            }
            catch (Exception exc)
            {
                // The form's own Text is used as the caption of the error box.
                SYRERIX.Common.UI.ErrorMessageBox.Show(this, exc,
                    Localization.Messages.
                    E_EAP_AGENT_ONSHOWABOUT_ERROR,
                    Text,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                toolStripMenuItemAbout.Enabled = true;
            }
        }

        #endregion

        #region Refresh btn

        [ExecutionTrace]
        private void btRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the manual refresh is logged and also shown to the user, so
                // the click never ends with an unhandled exception.
                CurrentContext.EventDispatcher.ManualRefresh();
            }
            catch (Exception exc)
            {
                Logger.Error("Error at Refresh button OnClick handler", exc);
                SYRERIX.Common.UI.ErrorMessageBox.Show(
                    this, exc,
                    Localization.Messages.E_EAP_AGENT_ONREFRESH_ERROR,
                    Text,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Close By Button Event Handler...

        [ExecutionTrace]
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close goes through the form's normal closing sequence rather than calling the quit
            // path directly.
            Close();
        }

        #endregion

        #region Link Click Event Handlers

        [ExecutionTrace]
        private void linkLabelAbout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Builds the same AboutBox as the About menu handler, with the same image, extension
            // list and module list.
            var about = new AboutBox();
            about.BackgroundImage = Localization.Images.AboutScreen;
            about.Extensions = Proxy.ExtensionManager.GetLoadedExtensionsInfo();
            about.Modules = Proxy.ExtensionManager.GetLoadedModulesInfo();
            about.ShowDialog(this);
        }

        #endregion

        #region Handle Balloon Tip-click
        [ExecutionTrace]
        private void notifyTrayIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // The balloon's Tag holds the exception it was raised for. The reference check opens
            // the dialog only while that exception is still the latest one, and clearing Tag makes
            // a second click on the same balloon do nothing.
            var ex = notifyTrayIcon.Tag as Exception;
            if (ex != null && ex == m_LastError)
            {
                notifyTrayIcon.Tag = null;
                // When m_LastErrorMessage is null or empty, the generic error text is shown
                // instead. This overload is given no owner window.
                SYRERIX.Common.UI.ErrorMessageBox.Show(m_LastError,
                    !string.IsNullOrEmpty(m_LastErrorMessage) ? m_LastErrorMessage : Localization.Messages.MainForm_ErrorOccurred,
                    Localization.Messages.E_EAP_AGENT_CAPTION,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    m_LastErrorCreated);
                // Records that the latest error has now been shown to the user.
                m_LastErrorShown = true;
            }
        }

        #endregion

        #region Show last error
        [ExecutionTrace]
        private void ToolStripMenuItemLastError_Click(object sender, EventArgs e)
        {
            ToolStripMenuItemLastError.Enabled = false;
            // Update notifications are suppressed while the error dialog is open, and the finally
            // block turns them back on.
            CurrentContext.UpdateManager.DisableUpdateNotification = true;
            try
            {
                if (m_LastError == null)
                {
                    // With no recorded error, an information box is shown instead of an error
                    // dialog.
                    MessageBox.Show(this,
                                    Localization.Messages.MainForm_NoErrorsFound,
                                    Localization.Messages.E_EAP_AGENT_CAPTION,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
                else
                {
                    var message = !String.IsNullOrEmpty(m_LastErrorMessage) ? m_LastErrorMessage : Localization.Messages.MainForm_ErrorOccurred;

                    // The error is shown with DefaultDesktopOnly, together with the time stored
                    // when it was recorded.
                    SYRERIX.Common.UI.ErrorMessageBox.Show(this, m_LastError,
                                           message,
                                           Localization.Messages.E_EAP_AGENT_CAPTION,
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Error,
                                           MessageBoxDefaultButton.Button1,
                                           MessageBoxOptions.DefaultDesktopOnly,
                                           m_LastErrorCreated);
                }
            }
            finally
            {
                ToolStripMenuItemLastError.Enabled = true;
                CurrentContext.UpdateManager.DisableUpdateNotification = false;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
