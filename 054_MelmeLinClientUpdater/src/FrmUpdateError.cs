/*
 * A fixed-size, top-most dialog that shows an update error message and, when a path is given, a
 * link that opens the log folder. The OK button closes it with DialogResult.OK.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MelmeLin.Client.Updater
{
    /// <summary>
    /// Окно ошибки обновления: текст ошибки и ссылка на папку с собранными журналами
    /// </summary>
    public class FrmUpdateError : Form
    {
        private readonly string _logFolder;

        public FrmUpdateError(string message, string logFolder)
        {
            InitializeComponent();
            // The title is the product name from the application's assembly.
            Text = Application.ProductName;
            labelMessage.Text = message;
            _logFolder = logFolder;

            // CollectLogFiles gives null when it failed; then there is no folder to show.
            linkLabelLogFolder.Text = logFolder;
            linkLabelLogFolder.Visible = !string.IsNullOrEmpty(logFolder);
        }

        private void linkLabelLogFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start with a folder path opens it through the shell; the link is hidden
            // without a path, so this runs only when one is given.
            Process.Start(_logFolder);
        }

        #region WinForms

        private PictureBox pictureBoxBanner;
        private Label labelMessage;
        private LinkLabel linkLabelLogFolder;
        private Button buttonOk;

        private void InitializeComponent()
        {
            this.pictureBoxBanner = new PictureBox();
            this.labelMessage = new Label();
            this.linkLabelLogFolder = new LinkLabel();
            this.buttonOk = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxBanner.Image = Properties.Resources.HorizontalBanner;
            this.pictureBoxBanner.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxBanner.Size = new System.Drawing.Size(500, 60);
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.labelMessage.Location = new System.Drawing.Point(12, 72);
            this.labelMessage.Size = new System.Drawing.Size(476, 110);
            this.labelMessage.Name = "labelMessage";
            this.linkLabelLogFolder.Location = new System.Drawing.Point(12, 188);
            this.linkLabelLogFolder.Size = new System.Drawing.Size(476, 34);
            this.linkLabelLogFolder.Name = "linkLabelLogFolder";
            this.linkLabelLogFolder.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelLogFolder_LinkClicked);
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(413, 228);
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.Text = "OK";
            this.buttonOk.Name = "buttonOk";
            this.AcceptButton = this.buttonOk;
            this.ClientSize = new System.Drawing.Size(500, 263);
            this.Controls.Add(this.pictureBoxBanner);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.linkLabelLogFolder);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "FrmUpdateError";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
