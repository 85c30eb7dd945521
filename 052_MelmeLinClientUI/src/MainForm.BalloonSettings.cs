/*
 * Handles the tray menu items of the main form: the last sync report, the event log, which balloon
 * messages appear, and a pending client update. The balloon level lives in _baloonHelper. It is
 * read when the Show Message drop-down opens and written when a check item changes, and
 * CanShowBaloon consults it before the update handlers show a balloon. The update menu item
 * carries its pending update in Tag: UpdateManagerOnUpdateReady sets and shows it,
 * menuPerformUpdate_Click acts only while it is set, and EventDispatcherOnManualUpdateClient
 * clears and hides it. InitBaloonManager must run before CanShowBaloon, SaveBaloonLevel or
 * LoadBaloonLevel, since each of them dereferences _baloonHelper.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Aspects;
using MelmeLin.Client.UI.Extensibility.Controls;
using MelmeLin.Client.UI.Extensibility.StateManager;
using MelmeLin.Client.UI.Localization;
using MelmeLin.Common;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Extensions;
using MelmeLin.Common.UI.Reports;
using SYRERIX.Common.UI;
using MelmeLin.Admin.Interfaces.Actions.Sync;

namespace MelmeLin.Client.UI
{
	public partial class MainForm : SPIForm, IClientUIExtensionSite
	{

        #region last sync report

        private void ToolStripMenuItemLastSyncReport_Click(object sender, EventArgs e)
        {
            // Disables the item against a second click and silences update notifications for the
            // duration of the call; the finally block restores both even if showing the report
            // throws.
            ToolStripMenuItemLastSyncReport.Enabled = false;
            CurrentContext.UpdateManager.DisableUpdateNotification = true;

            try
            {
                // A null m_LastSyncReport means no report is held, so an information box is shown
                // instead of the viewer.
                if (m_LastSyncReport == null)
                {
                    MessageBox.Show(
                        this,
                        Messages.MainForm_NoReportsFound,
                        Messages.E_EAP_AGENT_CAPTION,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    SyncReportGenerator.ShowReportViewerImpl(m_LastSyncReport, this);
                }
            }
            finally
            {
                ToolStripMenuItemLastSyncReport.Enabled = true;
                CurrentContext.UpdateManager.DisableUpdateNotification = false;
            }
        }

        #endregion

        private void toolStripMenuItemEventLog_Click(object sender, EventArgs e)
        {
            OpenEventLog();
        }

        #region baloon manager

        private void InitBaloonManager()
        {
            // The helper receives the registry settings path and a value name, and its
            // GetCurrentLevel and SetCurrentLevel are the only source of the balloon level in this
            // form.
            _baloonHelper = new ClientBaloonHelper(Config.RegistrySettingsPath, "BaloonShowLevel");
            // Opening reloads the check items from the stored level, and Closing keeps the menu
            // open after an item click.
            ToolStripMenuItemShowMessage.DropDown.Closing += DropDown_Closing;
            ToolStripMenuItemShowMessage.DropDown.Opening += DropDown_Opening;
        }

        private bool CanShowBaloon(ToolTipIcon tipIcon)
        {
            // All and None decide outright; otherwise the icon's own flag must be in the stored
            // level. For example, with Info and Error stored, an Error icon passes and a Warning
            // icon is suppressed.
            var currentLevel = _baloonHelper.GetCurrentLevel();
            if (currentLevel == BaloonMessageLevel.All) return true;
            if (currentLevel == BaloonMessageLevel.None) return false;

            var testLevel = BaloonMessageLevel.None;
            switch (tipIcon)
            {
                case ToolTipIcon.Info:
                    testLevel = BaloonMessageLevel.Info;
                    break;
                case ToolTipIcon.Warning:
                    testLevel = BaloonMessageLevel.Warning;
                    break;
                case ToolTipIcon.Error:
                    testLevel = BaloonMessageLevel.Error;
                    break;
            }
            return currentLevel.HasFlag(testLevel);
        }

        private void SaveBaloonLevel()
        {
            // Builds the flag set from the three check items, starting empty. With only Warning
            // checked the stored level is just Warning, and with none checked it is None, so
            // CanShowBaloon rejects everything.
            var level = BaloonMessageLevel.None;
            if (ToolStripMenuItemInfo.Checked) level |= BaloonMessageLevel.Info;
            if (ToolStripMenuItemWarning.Checked) level |= BaloonMessageLevel.Warning;
            if (ToolStripMenuItemError.Checked) level |= BaloonMessageLevel.Error;
            _baloonHelper.SetCurrentLevel(level);
        }

        private void LoadBaloonLevel()
        {
            // Runs on each opening, so the items show the stored value rather than whatever they
            // showed last time.
            var level = _baloonHelper.GetCurrentLevel();
            ToolStripMenuItemInfo.Checked = level.HasFlag(BaloonMessageLevel.Info);
            ToolStripMenuItemWarning.Checked = level.HasFlag(BaloonMessageLevel.Warning);
            ToolStripMenuItemError.Checked = level.HasFlag(BaloonMessageLevel.Error);
        }

        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Cancelling only on item clicks keeps the menu open so several levels can be toggled
            // in one visit; other reasons, such as clicking outside, still close it.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
        }

        private void DropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            LoadBaloonLevel();
        }

        private void ToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Every toggle is written at once, with no separate confirm step.
            SaveBaloonLevel();
        }

		#endregion

        #region monitor events

        private void MonitorOnAppStart(object sender, EventArgs eventArgs)
        {
            // Local notifications are sent before the dispatcher is told the application started.
            SendLocalNotifications();
            CurrentContext.EventDispatcher.AppStart();
        }

        private void StateManagerOnStateChanged(object sender, StateEventArgs stateEventArgs)
        {
            // _lastState keeps the newest state for use outside this handler; the controls and the
            // server name are then refreshed from the same state.
            _lastState = stateEventArgs.CurrentState;
            UpdateControls(stateEventArgs.CurrentState, stateEventArgs.LastState);
            SetCurrentServerName(stateEventArgs.CurrentState);
        }

        private void menuPerformUpdate_Click(object sender, EventArgs e)
        {
            // Tag holds an UpdateInfo only between an update-ready event and the completed manual
            // update, so a click at any other time does nothing.
            if (menuPerformUpdate.Tag is MelmeLin.Client.Interfaces.UpdateInfo)
            {
                CurrentContext.EventDispatcher.ManualUpdateClient();
            }
        }

        [EventUiHandler]
        private void EventDispatcherOnManualUpdateClient(object sender, UpdateInfoEventArgs args)
        {
            // The update the menu offered, as the service holds it now (PerformUpdate returns on none).
            PerformUpdate(args.UpdateInfo);

            if (CanShowBaloon(ToolTipIcon.Info))
            {
                ShowBalloonTip(5000, Messages.E_EAP_AGENT_CAPTION, MelmeLin.Client.UI.Localization.Messages.UPDATE_COMPLETED, ToolTipIcon.Info, null, false, false);
            }

            // Resets the item to its default text and hides it, so it cannot be clicked again
            // until the next update-ready event.
            menuPerformUpdate.Tag = null;
            menuPerformUpdate.Text = Messages.MENU_PERFORM_UPDATE;
            menuPerformUpdate.Enabled = menuPerformUpdate.Visible = false;
        }

        [EventUiHandler]
        private void UpdateManagerOnUpdateReady(object sender, UpdateInfoEventArgs updateInfoEventArgs)
        {
            if (CanShowBaloon(ToolTipIcon.Info))
            {
                ShowBalloonTip(5000, Messages.E_EAP_AGENT_CAPTION, MelmeLin.Client.UI.Localization.Messages.UPDATE_READY, ToolTipIcon.Info, null, false, false);
            }

            // The update is kept in Tag for the click handler. The text appends the version, so
            // version 2.1 gives the perform-now text followed by " 2.1".
            menuPerformUpdate.Tag = updateInfoEventArgs.UpdateInfo;
            menuPerformUpdate.Text = Messages.MENU_PERFORM_UPDATE_NOW + " " + updateInfoEventArgs.UpdateInfo.Version;
            menuPerformUpdate.Enabled = menuPerformUpdate.Visible = true;
        }
        #endregion
	}
}
