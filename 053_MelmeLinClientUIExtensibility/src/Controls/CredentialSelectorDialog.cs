/*
 * Shows the connected tokens' credentials in a selectable flow panel and returns the chosen one
 * with DialogResult.OK. The constructor subscribes to the panel's selection and content-size
 * events and to the shared CurrentContext.EventDispatcher; Dispose detaches the dispatcher
 * handlers. Load clears the selection and builds the list. Shown disables OK, unchecks Show all,
 * sizes the panel and preselects PriorityCredentials. Each selection either enables OK, or on a
 * double-click saves the remember setting and closes at once.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
using SYRERIX.Common;
using SYRERIX.Common.UI;

namespace MelmeLin.Client.UI.Extensibility.Controls
{
    public partial class CredentialSelectorDialog : Form
    {
        /// <summary>
        /// Written by UpdateSelectedCredentials and set to null on Load or when the panel reports
        /// no selection; SaveRememberSettings and UpdateControls read it.
        /// </summary>
        private SelectedCredentials _selectedCredentials;
        /// <summary>
        /// Must be set before the form is shown, because Shown passes it to the panel as the
        /// initial selection.
        /// </summary>
        private SelectedCredentials _priorityCredentials;

        readonly Color _lowerPaneBorder = Color.FromArgb(223, 223, 223);

        public CredentialSelectorDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the HotTrack colour the designer
            // gives the header.
            lHeaderText.ForeColor = Color.FromArgb(0, 51, 153);

            //Подписка на события от CustomFlowPanel, выбор и изменения контента
            customFlowPanel.OnCredentialsSelected += CustomFlowPanelOnOnCredentialsSelected;
            customFlowPanel.OnContentSizeChanged += CustomFlowPanelOnContentSizeChanged;

            //Подписка на события от фонового процесса чекающего токены.
            CurrentContext.EventDispatcher.OnConnectedDisconnected += EventDispatcherOnConnectedDisconnected;
            CurrentContext.EventDispatcher.OnRefreshStarted += EventDispatcherOnRefreshStarted;
            CurrentContext.EventDispatcher.OnRefreshStopped += EventDispatcherOnRefreshStopped;
        }

        private void CustomFlowPanelOnOnCredentialsSelected(object sender, SelectedCredentialsEventArgs args)
        {
            UpdateSelectedCredentials(args);
        }

        public SelectedCredentials SelectedCredentials => _selectedCredentials;

        public SelectedCredentials PriorityCredentials
        {
            get => _priorityCredentials;
            set => _priorityCredentials = value;
        }

        #region Token Refresh Animation

        /// <summary>
        /// Подписка на событие подключение отключение токенов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void EventDispatcherOnConnectedDisconnected(object sender,
            ConnectedDisconnectedEventArgs args)
        {
            // Dispatcher events can arrive before the window exists; skipping them is enough here
            // because the Load handler calls UpdateControls anyway.
            if (!Created) return;
            UpdateControls();
        }

        private void EventDispatcherOnRefreshStopped(object sender, System.EventArgs eventArgs)
        {
            if (!Created) return;
            StopAnimation();
        }

        private void EventDispatcherOnRefreshStarted(object sender, System.EventArgs eventArgs)
        {
            if (!Created) return;
            StartAnimation();
        }

        [OnGUIThread]
        private void StartAnimation()
        {
            pictureBoxSearch.Visible = true;
            pictureBoxSearch.Enabled = true;
        }


        [OnGUIThread]
        private void StopAnimation()
        {
            pictureBoxSearch.Enabled = false;
            pictureBoxSearch.Visible = false;
        }
        #endregion

        #region CurrentContext Work
        /// <summary>
        /// Обновлениие выбраного устройства
        /// </summary>
        /// <param name="args"></param>
        [OnGUIThread]
        private void UpdateSelectedCredentials(SelectedCredentialsEventArgs args)
        {
            // A null argument means nothing is selected: the selection is dropped and OK is
            // disabled, while the remember box keeps its last state.
            if (args == null)
            {
                _selectedCredentials = null;
                btOk.Enabled = false;
                return;
            }


            // Updated before the validity check, so the remember box follows the clicked item even
            // when its content is not yet valid.
            cbRemember.Enabled = args.Credentials != null && args.Credentials.CanSave;

            // When the selected control's content is invalid, OK is disabled and the previously
            // stored selection is left unchanged.
            if (!customFlowPanel.IsSelectedCredentialsValid)
            {
                btOk.Enabled = false;
                return;
            }

            // A double-click accepts immediately: it stores the credentials, saves the remember
            // setting and closes the modal form with OK, without pressing the button.
            if (args.SelectedByDoubleClick)
            {
                _selectedCredentials = args.Credentials;
                SaveRememberSettings();
                DialogResult = DialogResult.OK;
                Hide();
                return;
            }

            btOk.Enabled = true;
            _selectedCredentials = args.Credentials;
        }
        #endregion

        private void CredentialSelectorDialog_Load(object sender, System.EventArgs e)
        {
            _selectedCredentials = null;
            UpdateControls();
        }

        private void CredentialSelectorDialog_Shown(object sender, System.EventArgs e)
        {
            // OK stays disabled until the panel reports a valid selection; unchecking Show all
            // raises CheckedChanged only if it was checked, and that rebuilds the list.
            btOk.Enabled = false;
            cbShowAll.Checked = false;

            //При первом отображении надо обновить размеры экшна логона, в некоторых случах это может влиять на размер глагонго окна.
            customFlowPanel.UpdateSize();

            FocusPriorityControl();
        }

        /// <summary>
        /// Получения информации о размере контента от FlowLayoutPanel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void CustomFlowPanelOnContentSizeChanged(object sender, ContentSizeEventArgs args)
        {
            // With more than four entries the form height stays fixed and only the panel is
            // resized. Otherwise the form fits the content: entries totalling 180 px, a 60 px
            // header and a 50 px lower panel give a client height of 180 + 60 + 50 + 15 = 305.
            if (args.NewControlsCount > 4)
            {
                customFlowPanel.UpdateSize();
                return;
            }

            ClientSize = new Size(ClientSize.Width, args.TotalHeight + panel2.Height + lowePanel.Height + 15);
            customFlowPanel.UpdateSize();
        }

        [OnGUIThread]
        private void UpdateControls()
        {
            // The box stays usable while nothing is selected; once a selection exists, it is
            // enabled only if that selection can be saved.
            cbRemember.Enabled = _selectedCredentials == null || _selectedCredentials.CanSave;
            cbRemember.Checked = Config.RememberLastCredentials;

            customFlowPanel.RebuildCredentialControls(
                CurrentContext.EventDispatcher.Tokens,
                cbShowAll.Checked);
        }

        protected override void Dispose(bool disposing)
        {
            // The dispatcher is shared and outlives the form, so its handlers are removed whatever
            // the disposing flag is; otherwise it would keep calling into this instance.
            CurrentContext.EventDispatcher.OnConnectedDisconnected -= EventDispatcherOnConnectedDisconnected;
            CurrentContext.EventDispatcher.OnRefreshStarted -= EventDispatcherOnRefreshStarted;
            CurrentContext.EventDispatcher.OnRefreshStopped -= EventDispatcherOnRefreshStopped;

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// The button's DialogResult closes the form, so this handler only persists the remember
        /// choice.
        /// </summary>
        private void btOk_Click(object sender, System.EventArgs e)
        {
            SaveRememberSettings();
        }

        private void SaveRememberSettings()
        {
            // Config is written only for a selection that can be saved; otherwise the stored
            // setting is left as it was.
            if (_selectedCredentials != null && _selectedCredentials.CanSave)
                Config.RememberLastCredentials = cbRemember.Checked;
        }

        [OnGUIThread]
        private void FocusPriorityControl()
        {
            customFlowPanel.SetSelectCredetials(PriorityCredentials);
        }

        private void cbShowAll_CheckedChanged(object sender, System.EventArgs e)
        {
            customFlowPanel.RebuildCredentialControls(
                CurrentContext.EventDispatcher.Tokens,
                cbShowAll.Checked);
        }

        private void lowerPanel_Paint(object sender, PaintEventArgs e)
        {
            //Граница
            using (var g = Graphics.FromHwnd(lowePanel.Handle))
            using (var p = new Pen((_lowerPaneBorder)))
            {
                // Draws a one-pixel line in the border colour along the top of the lower panel,
                // using the form's width.
                g.DrawLine(p, new Point(0, 0), new Point(Width, 0));
            }
        }

        private void cbRemember_CheckedChanged(object sender, System.EventArgs e)
        {
        }
    }
}
