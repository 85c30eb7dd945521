using System.ComponentModel;
using System.Windows.Forms;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    partial class BlockForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelCaption = new System.Windows.Forms.Label();
            this.ReconnectButton = new System.Windows.Forms.Button();
            this.CloseApplicationButton = new System.Windows.Forms.Button();
            this.labelControl2 = new System.Windows.Forms.Label();
            this.labelControl1 = new System.Windows.Forms.Label();
            this.LongOperationTimer = new System.Windows.Forms.Timer(this.components);
            this.linkLabelTerminateProcess = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanelWait = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelNoConnection = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanelWait.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanelNoConnection.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Image = global::MelmeLin.Common.Localization.Resources.Progress;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelCaption
            // 
            resources.ApplyResources(this.labelCaption, "labelCaption");
            this.labelCaption.Name = "labelCaption";
            // 
            // ReconnectButton
            // 
            this.ReconnectButton.BackColor = System.Drawing.Color.Transparent;
            this.ReconnectButton.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.ReconnectButton, "ReconnectButton");
            this.ReconnectButton.FlatAppearance.BorderSize = 0;
            this.ReconnectButton.Image = global::MelmeLin.Common.Localization.Resources.Reconnect;
            this.ReconnectButton.Name = "ReconnectButton";
            this.ReconnectButton.UseVisualStyleBackColor = false;
            this.ReconnectButton.Click += new System.EventHandler(this.ReconnectButton_Click);
            // 
            // CloseApplicationButton
            // 
            this.CloseApplicationButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseApplicationButton.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.CloseApplicationButton, "CloseApplicationButton");
            this.CloseApplicationButton.FlatAppearance.BorderSize = 0;
            this.CloseApplicationButton.Image = global::MelmeLin.Common.Localization.Resources.Quit;
            this.CloseApplicationButton.Name = "CloseApplicationButton";
            this.CloseApplicationButton.UseVisualStyleBackColor = false;
            this.CloseApplicationButton.Click += new System.EventHandler(this.CloseApplicationButton_Click);
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.ForeColor = System.Drawing.Color.Red;
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.ForeColor = System.Drawing.Color.Red;
            this.labelControl1.Name = "labelControl1";
            // 
            // LongOperationTimer
            // 
            this.LongOperationTimer.Tick += new System.EventHandler(this.LongOperationTimer_Tick);
            // 
            // linkLabelTerminateProcess
            // 
            resources.ApplyResources(this.linkLabelTerminateProcess, "linkLabelTerminateProcess");
            this.linkLabelTerminateProcess.ForeColor = System.Drawing.Color.DimGray;
            this.linkLabelTerminateProcess.Name = "linkLabelTerminateProcess";
            this.linkLabelTerminateProcess.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTerminateProcess_LinkClicked);
            // 
            // tableLayoutPanelWait
            // 
            resources.ApplyResources(this.tableLayoutPanelWait, "tableLayoutPanelWait");
            this.tableLayoutPanelWait.Controls.Add(this.linkLabelTerminateProcess, 1, 2);
            this.tableLayoutPanelWait.Controls.Add(this.labelDescription, 1, 1);
            this.tableLayoutPanelWait.Controls.Add(this.labelCaption, 1, 0);
            this.tableLayoutPanelWait.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanelWait.Name = "tableLayoutPanelWait";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanelWait.SetRowSpan(this.tableLayoutPanel1, 3);
            // 
            // tableLayoutPanelNoConnection
            // 
            resources.ApplyResources(this.tableLayoutPanelNoConnection, "tableLayoutPanelNoConnection");
            this.tableLayoutPanelNoConnection.Controls.Add(this.labelControl1, 0, 0);
            this.tableLayoutPanelNoConnection.Controls.Add(this.labelControl2, 0, 1);
            this.tableLayoutPanelNoConnection.Controls.Add(this.tableLayoutPanel2, 0, 4);
            this.tableLayoutPanelNoConnection.Controls.Add(this.labelControl4, 0, 2);
            this.tableLayoutPanelNoConnection.Name = "tableLayoutPanelNoConnection";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.CloseApplicationButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.ReconnectButton, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.ForeColor = System.Drawing.Color.DimGray;
            this.labelControl4.Name = "labelControl4";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanelWait);
            this.Controls.Add(this.tableLayoutPanelNoConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BlockForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BlockForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanelWait.ResumeLayout(false);
            this.tableLayoutPanelWait.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanelNoConnection.ResumeLayout(false);
            this.tableLayoutPanelNoConnection.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private PictureBox pictureBox1;
        private Label labelDescription;
        private Label labelCaption;
        private Button ReconnectButton;
        private Button CloseApplicationButton;
        private Label labelControl2;
        private Label labelControl1;
        private Timer LongOperationTimer;
        private LinkLabel linkLabelTerminateProcess;
        private TableLayoutPanel tableLayoutPanelWait;
        private TableLayoutPanel tableLayoutPanelNoConnection;
        private Label labelControl4;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
