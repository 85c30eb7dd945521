/*
 * Polls the update event service once a second and follows its state. A new progress record
 * updates the message, a record asking for a retry shows a Retry/Cancel box and sends the answer
 * back, and a finished record stores its error text in Exception and closes the form. A failed
 * poll drops the client and the next tick builds a new one; after MaxFailedPolls failures in a row
 * the form closes with a not-connected message. The caller reads Exception after the form has
 * closed.
 */
using System;
using System.Windows.Forms;
using log4net;
using MelmeLin.Client.Updater.Localization;

namespace MelmeLin.Client.Updater
{
    /// <summary>
    /// Окно прогресса обновления (режим -progress): опрашивает службу событий процесса обновления,
    /// показывает текущий шаг, задает вопрос о повторе неудавшегося шага и закрывается по завершении.
    /// </summary>
    public class FrmUpdateProgress : Form
    {
        /// <summary>
        /// Number of failed polls in a row (one a second) after which the updater is taken as gone.
        /// </summary>
        private const int MaxFailedPolls = 60;

        private static readonly ILog Logger = LogManager.GetLogger("Updater");

        /// <summary>
        /// Created on the first poll and again after each failure; null while no connection is
        /// open.
        /// </summary>
        private EventServiceClient _client;
        /// <summary>
        /// Starts as null, so a record whose Id is null never counts as new and is never shown.
        /// </summary>
        private string _lastProgressId;
        /// <summary>
        /// Any successful poll resets this to zero, so only consecutive failures count; at one poll
        /// a second, 60 failures is about a minute.
        /// </summary>
        private int _failedPolls;

        /// <summary>
        /// Текст ошибки обновления; пусто, если обновление завершилось успешно
        /// </summary>
        public string Exception { get; private set; }

        public FrmUpdateProgress(string version)
        {
            InitializeComponent();
            Text = string.Format("{0} {1}", Application.ProductName, version);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Polling starts only after the form has loaded.
            timerPoll.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timer is stopped before the client is closed, so no new poll starts during
            // shutdown.
            timerPoll.Stop();
            CloseClient();
            base.OnFormClosed(e);
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            // Stopped for the whole tick because the modal MessageBox below pumps messages and
            // would otherwise let further ticks enter this handler, which is also why polls never
            // overlap.
            timerPoll.Stop();
            try
            {
                if (_client == null)
                {
                    _client = new EventServiceClient();
                }

                UpdateProgress progress = _client.GetUpdateProgress();
                _failedPolls = 0;

                // The service keeps the last record until the next one replaces it; its Id tells a
                // new record from one already shown.
                if (progress != null && progress.Id != _lastProgressId)
                {
                    _lastProgressId = progress.Id;
                    labelMessage.Text = progress.Message;
                    Logger.DebugFormat("Progress: Message={0}, Exception={1}, Retry={2}, Finished={3}",
                        progress.Message, progress.Exception, progress.Retry, progress.Finished);

                    // Retry is checked before Finished, so a record with both flags set is treated
                    // as a retry question.
                    if (progress.Retry)
                    {
                        // The updater waits in PublishProgress until this answer arrives.
                        bool retry = MessageBox.Show(this,
                            string.Format("{0}{1}{1}{2}", progress.Message, Environment.NewLine, progress.Exception),
                            Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry;

                        _client.SetLastActionRetryFlag(retry);
                    }
                    else if (progress.Finished)
                    {
                        // Null or empty here means the update succeeded; the caller uses this to
                        // tell success from failure.
                        Exception = progress.Exception;
                        Close();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Error while polling the event service", ex);
                // The failed client is closed or aborted and dropped, so the next tick opens a new
                // connection.
                CloseClient();

                // Example: after 59 failures in a row, the 60th reaches the limit and the form
                // closes; a single success in between resets the count.
                if (++_failedPolls >= MaxFailedPolls)
                {
                    Exception = Messages.FrmUpdateProgress_NotConnectedToService;
                    Close();
                    return;
                }
            }

            // Reached by every tick that did not close the form, including failures below the
            // limit.
            timerPoll.Start();
        }

        private void CloseClient()
        {
            if (_client == null)
            {
                return;
            }

            try
            {
                // If Close throws, Abort is used instead; the field is cleared in both cases.
                _client.Close();
            }
            catch
            {
                _client.Abort();
            }

            _client = null;
        }

        #region WinForms

        private System.ComponentModel.IContainer components;
        private PictureBox pictureBoxBanner;
        private Label labelMessage;
        private ProgressBar progressBar;
        private Timer timerPoll;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is a Windows Forms timer, so Tick runs on the UI thread and can update
        /// controls directly.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBoxBanner = new PictureBox();
            this.labelMessage = new Label();
            this.progressBar = new ProgressBar();
            this.timerPoll = new Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxBanner.Image = Properties.Resources.HorizontalBanner;
            this.pictureBoxBanner.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxBanner.Size = new System.Drawing.Size(500, 60);
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.labelMessage.Location = new System.Drawing.Point(12, 72);
            this.labelMessage.Size = new System.Drawing.Size(476, 40);
            this.labelMessage.Name = "labelMessage";
            this.progressBar.Location = new System.Drawing.Point(12, 118);
            this.progressBar.Size = new System.Drawing.Size(476, 20);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.Name = "progressBar";
            this.timerPoll.Interval = 1000;
            this.timerPoll.Tick += new EventHandler(this.timerPoll_Tick);
            this.ClientSize = new System.Drawing.Size(500, 150);
            this.Controls.Add(this.pictureBoxBanner);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "FrmUpdateProgress";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
