/*
 * Shows a borderless window with no taskbar button while a long operation runs. Based on
 * BlockKind, it shows either a wait panel or a no-connection and cache panel. Other code raises
 * the public flags IsCompleted, IsConnectionFaulted, CacheNotReady and CacheNotReadyNotMounted.
 * LongOperationTimer polls these flags on each tick and turns them into a BlockKind change or a
 * close with DialogResult.Yes. The buttons and the link close the form with Retry, Abort or No,
 * and FormClosing blocks a user close that carries none of these results. Each layout change, show
 * and resize re-centres the window over the given control, its Owner or the screen.
 */
#region Using

using System;
using System.Windows.Forms;
using MelmeLin.Common.Localization;
using Timer=System.Windows.Forms.Timer;

#endregion

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    internal partial class BlockForm : Form
    {
        #region -- Data --------------------------------------------------------

        /// <summary>
        /// The logger is named by the short type name, so its messages appear under BlockForm and
        /// not under the full namespace.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(BlockForm).Name);
        private BlockKind _blockKind;
        /// <summary>
        /// This is the control to centre over. Only the five-argument constructor sets it; without
        /// it, positioning falls back to Owner or the screen.
        /// </summary>
        private Control _control;
        /// <summary>
        /// Milliseconds spent in Wait before the timer switches to WaitTooLong. It is compared
        /// against TotalMilliseconds since _startTime.
        /// </summary>
        private int _waitTimeout;
        /// <summary>
        /// UTC time of the first show. Using UtcNow keeps the elapsed time free of local clock
        /// changes.
        /// </summary>
        private DateTime _startTime;


        /// <summary>
        /// Setting BlockKind chooses which panel and link are visible, then re-centres the window
        /// for the new content.
        /// </summary>
        public BlockKind BlockKind
        {
            get { return _blockKind; }
            set
            {
                _blockKind = value;

                try
                {
                    // Layout is suspended so the visibility changes are applied together. The
                    // finally block resumes layout even if repositioning throws.
                    SuspendLayout();

                    switch (_blockKind)
                    {
                        case BlockKind.Wait:
                            tableLayoutPanelWait.Visible = true;
                            linkLabelTerminateProcess.Visible = false;
                            tableLayoutPanelNoConnection.Visible = false;
                            break;

                        // WaitTooLong keeps the wait panel and only reveals the terminate link,
                        // whose click closes the form with DialogResult.No.
                        case BlockKind.WaitTooLong:
                            linkLabelTerminateProcess.Visible = true;
                            tableLayoutPanelWait.Visible = true;
                            tableLayoutPanelNoConnection.Visible = false;
                            break;

                        case BlockKind.NoConnection:
                            tableLayoutPanelNoConnection.Visible = true;
                            linkLabelTerminateProcess.Visible = false;
                            tableLayoutPanelWait.Visible = false;
                            break;

                        // Both cache cases reuse the no-connection panel and only change the red
                        // message text in labelControl2.
                        case BlockKind.CacheNotReady:
                            tableLayoutPanelNoConnection.Visible = true;
                            linkLabelTerminateProcess.Visible = false;
                            tableLayoutPanelWait.Visible = false;
                            labelControl2.Text = Messages.BlockForm_CacheNotReady;
                            break;

                        case BlockKind.CacheNotReadyNotMounted:
                            tableLayoutPanelNoConnection.Visible = true;
                            linkLabelTerminateProcess.Visible = false;
                            tableLayoutPanelWait.Visible = false;
                            labelControl2.Text = Messages.BlockForm_CacheNotReadyNotMounted;
                            break;
                    }

                    RecalculateFormPosition();
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }


        /// <summary>
        /// These flags are public so other code can raise them. Nothing here reacts to them until
        /// the next LongOperationTimer tick.
        /// </summary>
        public bool IsCompleted { get; set; }

        public bool IsConnectionFaulted { get; set; }

        public bool CacheNotReady { get; set; }

        public bool CacheNotReadyNotMounted { get; set; }

        public string Caption
        {
            get { return labelCaption.Text; }
            set { labelCaption.Text = value; }
        }

        public string Description
        {
            get { return labelDescription.Text; }
            set { labelDescription.Text = value; }
        }

        #endregion


        /// <summary>
        /// Unlike the five-argument constructor, this one leaves _control and _waitTimeout unset
        /// and subscribes to neither Shown nor Resize.
        /// </summary>
        public BlockForm(Control control, string caption, string description)
        {
            InitializeComponent();

            tableLayoutPanelWait.BorderStyle = BorderStyle.FixedSingle;
            tableLayoutPanelNoConnection.BorderStyle = BorderStyle.FixedSingle;

            InitializeTerminateProcessLink();

            Caption = caption;
            Description = description;

            BlockKind = BlockKind.Wait;

            IsCompleted = false;
            IsConnectionFaulted = false;
            CacheNotReady = false;
            CacheNotReadyNotMounted = false;
        }

        /// <summary>
        /// Turns the marked part of the resource text into the clickable area by removing both tags
        /// and pointing LinkArea at the text that lay between them. For example, "Click
        /// &lt;hyperlink&gt;here&lt;/hyperlink&gt; to stop" becomes "Click here to stop" with start
        /// 6 and length 4. If either tag is missing, or anything throws, the label keeps its
        /// original text and link area.
        /// </summary>
        private void InitializeTerminateProcessLink()
        {
            try
            {
                const string _linkOpenTag = "<hyperlink>";
                const string _linkCloseTag = "</hyperlink>";

                string labelText = linkLabelTerminateProcess.Text;

                int _linkOpenTagStart = labelText.IndexOf(_linkOpenTag);
                if (_linkOpenTagStart < 0) { return; }
                labelText = labelText.Replace(_linkOpenTag, string.Empty);

                // The close tag is searched after the open tag is removed. Its index is therefore
                // already in the final text's positions, so subtracting the open index gives the
                // link length.
                int _linkCloseTagStart = labelText.IndexOf(_linkCloseTag);
                if (_linkCloseTagStart < 0) { return; }
                labelText = labelText.Replace(_linkCloseTag, string.Empty);

                int _linkLength = -_linkOpenTagStart + _linkCloseTagStart;

                linkLabelTerminateProcess.Text = labelText;
                linkLabelTerminateProcess.LinkArea = new LinkArea(_linkOpenTagStart, _linkLength);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// _control is stored only after BlockKind is set, so the first re-centring inside the
        /// setter still uses Owner or the screen. The Shown handler then places the window again
        /// over the control.
        /// </summary>
        public BlockForm(Control control, string caption, string description, int waitTimeout, BlockKind blockKind)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            tableLayoutPanelWait.BorderStyle = BorderStyle.FixedSingle;
            tableLayoutPanelNoConnection.BorderStyle = BorderStyle.FixedSingle;

            InitializeTerminateProcessLink();

            Caption = caption;
            Description = description;

            BlockKind = blockKind;

            IsCompleted = false;
            IsConnectionFaulted = false;
            CacheNotReady = false;
            CacheNotReadyNotMounted = false;

            _control = control;
            _waitTimeout = waitTimeout;

            Shown += NewBlockForm_Shown;
            Resize += NewBlockForm_Resize;
        }

        /// <summary>
        /// Elapsed wait time counts from the first show, not from construction, and this is where
        /// the timer is started.
        /// </summary>
        private void NewBlockForm_Shown(object sender, EventArgs e)
        {
            _startTime = DateTime.UtcNow;
            LongOperationTimer.Start();

            RecalculateFormPosition();
        }


        /// <summary>
        /// Checks run in a fixed order: completion, connection fault, the two cache states, then
        /// the wait timeout. Each tick acts on at most one of them. The three fault branches stop
        /// the timer, so after any of them later flag changes, including IsCompleted, are no longer
        /// seen and the form waits for a button.
        /// </summary>
        private void LongOperationTimer_Tick(object sender, EventArgs e)
        {
            if (IsCompleted)
            {
                // Yes is one of the results FormClosing lets through, so this close is not
                // cancelled.
                DialogResult = DialogResult.Yes;
                base.Close();
                return;
            }

            if (IsConnectionFaulted && BlockKind != BlockKind.NoConnection)
            {
                LongOperationTimer.Stop();
                BlockKind = BlockKind.NoConnection;
                return;
            }

            if (CacheNotReady && BlockKind != BlockKind.CacheNotReady)
            {
                LongOperationTimer.Stop();
                BlockKind = BlockKind.CacheNotReady;
                return;
            }

            if (CacheNotReadyNotMounted && BlockKind != BlockKind.CacheNotReadyNotMounted)
            {
                LongOperationTimer.Stop();
                BlockKind = BlockKind.CacheNotReadyNotMounted;
                return;
            }

            // This only fires from Wait, so it switches once. With _waitTimeout 5000, a tick 5.1 s
            // after showing moves to WaitTooLong, and the timer keeps running to catch
            // IsCompleted.
            if (BlockKind == BlockKind.Wait && (DateTime.UtcNow.Subtract(_startTime).TotalMilliseconds > _waitTimeout))
            {
                BlockKind = BlockKind.WaitTooLong;
            }
        }


        private void ReconnectButton_Click(object sender, EventArgs e)
        {
            // Retry and Abort both pass the FormClosing filter, letting the user choose after a
            // connection or cache failure.
            base.DialogResult = DialogResult.Retry;
            base.Close();
        }


        private void CloseApplicationButton_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Abort;
            base.Close();
        }

        private void linkLabelTerminateProcess_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // No is the result for the terminate link, separate from Yes, which marks normal
            // completion.
            DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }

        /// <summary>
        /// Close() called from code also reports UserClosing, which is why every handler sets
        /// DialogResult before closing. Any user close, such as Alt+F4, is cancelled unless one of
        /// the four handled results was set first. Other close reasons, such as an application exit
        /// or Windows shutdown, pass through.
        /// </summary>
        private void BlockForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing &&
                    DialogResult != DialogResult.Retry &&
                    DialogResult != DialogResult.Abort &&
                    DialogResult != DialogResult.Yes &&
                    DialogResult != DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Якщо форма блокування була перепозиціонована, тоді вона стане повторно знаходитися по центру останньої відкритої форми(чи елемента управління)
        /// </summary>
        private void NewBlockForm_Resize(object sender, EventArgs e)
        {
            RecalculateFormPosition();
        }


        /// <summary>
        /// Centres over _control in screen coordinates when the control is alive and visible;
        /// otherwise over Owner; otherwise on the screen. Offsets use integer division. For
        /// example, a control at screen (100,200) sized 400x300 with a 200x100 form gives Left 200
        /// and Top 300. A control smaller than the form gives a negative offset, so the form
        /// overhangs it equally on both sides.
        /// </summary>
        private void RecalculateFormPosition()
        {
            if ((_control != null) && (!_control.IsDisposed))
            {
                Logger.DebugFormat("Have control specified for positioning. Type='{0}', Caption='{1}'", _control.GetType(), _control.Text);

                if (_control.Visible)
                {
                    var controlLocation = _control.PointToScreen(new System.Drawing.Point(0, 0));

                    Logger.DebugFormat("Recalculating based on control: X={0}, Y={1}", controlLocation.X, controlLocation.Y);

                    int newLeft = (controlLocation.X + (_control.Width - Width) / 2);
                    int newTop = (controlLocation.Y + (_control.Height - Height) / 2);

                    Logger.DebugFormat("New position: X={0}, Y={1}", newLeft, newTop);

                    Left = newLeft;
                    Top = newTop;
                    return;
                }
                else
                {
                    Logger.Debug("Parent control is not visible, recalculating based on the form");
                    RecalculateFormPositionOverParentForm();
                    return;
                }
            }

            Logger.Debug("No parent control, recalculating based on the form");
            RecalculateFormPositionOverParentForm();
        }


        /// <summary>
        /// Owner's Left and Top are already screen coordinates for a top-level form, so no
        /// PointToScreen call is needed here.
        /// </summary>
        private void RecalculateFormPositionOverParentForm()
        {
            var form = Owner;

            if (form != null)
            {
                Logger.DebugFormat("Parent form found, recalculating based on the form. Type='{0}', Caption='{1}'", form.GetType(), form.Text);

                int newLeft = (form.Left + (form.Width - Width) / 2);
                int newTop = (form.Top + (form.Height - Height) / 2);

                Logger.DebugFormat("New position: X={0}, Y={1}", newLeft, newTop);

                Left = newLeft;
                Top = newTop;
                return;
            }

            Logger.Debug("There is no last opened form found. Centering on screen");
            CenterToScreen();
        }
    }
}
