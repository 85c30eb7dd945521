/*
 * Tears down the form, launches the client updater, and keeps the context menu in step with a
 * manual update check. A manual check begins from the menu through the event dispatcher. The
 * started handler sets _manualUpdateCheckInProgress, disables the check item and shortens the
 * update monitor's timeout. The update manager's no-updates, error and finished handlers marshal
 * onto the UI thread with Invoke and re-enable the menu through ToggleContextMenuItems.
 * ToggleUpdateMenuItems reports a service error if the flag is still set, then restores the
 * timeout, text and flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.UI.Extensions;
using SYRERIX.Common.UI;
using log4net;
using System.Threading;

namespace MelmeLin.Client.UI
{
	public partial class MainForm : SPIForm, IClientUIExtensionSite
	{
		#region [SPIForm Members]

		protected override void Dispose( bool disposing )
		{
			// The _closed check keeps InternalCloseImpl from running again once the connectivity
			// thread has been closed.
			if ( disposing && !_closed )
            {
                Logger.Debug("Connectivity thread is not closed yet. Lets close it");
                InternalCloseImpl(true);
            } else
            {
                Logger.Debug("Connectivity thread already closed");
            }

			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

        #region Обработка сообщения к обновлении

        private void PerformUpdate(UpdateInfo updateInfo)
        {
            // A null updateInfo ends the call silently, without a message box.
            if (updateInfo == null)
            {
                return;
            }

            
            try
            {
                Logger.Debug("Performing update");

                // A missing package is thrown into the catch below, so the user sees the error box
                // and the application keeps running.
                if (!File.Exists(updateInfo.Package))
                {
                    throw new Exception(string.Format(Localization.Messages.MainForm_PerformUpdate_MissingPackage, updateInfo.Package));
                }

                var currentClientExePath = Path.Combine(
                    Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path)),
                    "MelmeLin.ClientSTS.UI.exe");

                // The service prepares the update before the start info is built and before
                // PerformUpdate and Process.Start run.
                Proxy.Client.PrepareUpdate();
                
                Logger.DebugFormat("Current client path: {0}, Version: {1}, Culture: {2}", currentClientExePath, updateInfo.Version, Thread.CurrentThread.CurrentCulture.Name);

                // The updater gets the client path in quotes so spaces survive, then the version
                // and the current thread's culture name, separated by single spaces.
                // The updater the service copied to TempPath (PrepareUpdate), by its full path: only
                // Windows' shell looks for a relative file name in the working directory.
                var processStartInfo = new ProcessStartInfo(Path.Combine(UpdateInfo.TempPath, @"MelmeLin.ClientSTS.Updater.exe"),
                    string.Format("-progress \"{0}\" {1} {2}", currentClientExePath, updateInfo.Version, Thread.CurrentThread.CurrentCulture.Name))
                {
                    WorkingDirectory = UpdateInfo.TempPath,
                };

                Logger.Debug("Executing PerformUpdate");
                
                // The service is told to perform the update for the current Windows user name
                // before the progress updater starts.
                Proxy.Client.PerformUpdate(Environment.UserName);
                
                Logger.Debug("Starting progress form");
                
                Process.Start(processStartInfo);

                Logger.Debug("Closing current application");

                // The application exits only after the updater process has started; a failure in
                // any earlier step lands in the catch instead.
                Application.Exit();
            }
            catch (Exception exception)
            {
                ErrorMessageBox.Show(this, exception, Localization.Messages.MainForm_PerformUpdate_Error, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Обработка сообщений UpdateManager'a

	    private void UpdateManagerOnUpdateError(object sender, ExceptionEventArgs args)
	    {
	        // The error path leaves the manual-check flag set, so ToggleUpdateMenuItems shows the
	        // service error balloon.
	        Invoke(new Action(() => ToggleContextMenuItems(true)));
	    }

	    private void UpdateManagerOnNoUpdates(object sender, EventArgs args)
	    {
	        Invoke(new Action(() =>
	        {
	            // Clearing the flag before re-enabling suppresses the service error balloon when
	            // no update exists.
	            _manualUpdateCheckInProgress = false;
	            ToggleContextMenuItems(true);
	        }));
	    }

		#endregion

        #region Контекстное меню для обновления

        private void menuCheckUpdate_Click(object sender, EventArgs e)
        {
            CurrentContext.EventDispatcher.DoManualUpdateCheck();
        }

        private void EventDispatcherOnManualUpdateClientCheckStarted(object sender, EventArgs args)
        {
            Logger.Debug("Started manual updates check");

            // This flag decides in ToggleUpdateMenuItems whether the check ended without a normal
            // result.
            _manualUpdateCheckInProgress = true;

            menuCheckUpdate.Enabled = false;
            menuCheckUpdate.Text = Localization.Messages.MainForm_MenuCheckUpdate_InProgress;
            // ManualUpdateWaitTimeout stays in force until ToggleUpdateMenuItems calls
            // SetDefaultTimeout.
            _updateMonitor.SetTimeout(ManualUpdateWaitTimeout);
            ShowSmartBalloonTip(Localization.Messages.MainForm_CheckUpdateStarted, ToolTipIcon.Info, null, false, false, true);
        }

        private void UpdateManagerOnManualUpdateClientCheckFinished(object sender, EventArgs args)
        {
            Logger.Debug("Finished manual updates check");

            Invoke(new Action(() =>
            {
                // The update manager's finish ends the check; the form's own call when the
                // service is lost keeps the flag, so the service error balloon shows.
                if (sender != this)
                {
                    _manualUpdateCheckInProgress = false;
                }
                ToggleContextMenuItems(true);
            }));
        }

        #endregion

        #region Для обновления обонтекстного меню

        /// <summary>
        /// The same flag enables or disables both reports, both session items and the update check
        /// item.
        /// </summary>
        private void ToggleContextMenuItems(bool enable)
        {
            ToolStripMenuItemLastSyncReport.Enabled = enable;
            ToolStripMenuItemLastError.Enabled = enable;
            stripOpenSession.Enabled = enable;
            stripCloseSession.Enabled = enable;

            ToggleUpdateMenuItems(enable);
        }

        private void ToggleUpdateMenuItems(bool enable)
        {
            // A flag still set here means no handler cleared it first, as in the error path or the
            // form's own finish call.
            if (_manualUpdateCheckInProgress)
            {
                ShowSmartBalloonTip(string.Format(Localization.Messages.MainForm_CheckUpdate_ServiceError, serviceName), ToolTipIcon.Error);
            }

            _updateMonitor.SetDefaultTimeout();
            menuCheckUpdate.Text = Localization.Messages.MainForm_MenuCheckUpdate_Text;

            // The flag is cleared after the balloon, so each manual check shows the balloon at
            // most once.
            _manualUpdateCheckInProgress = false;

            menuCheckUpdate.Enabled = enable;
        }

        #endregion
    }
}
