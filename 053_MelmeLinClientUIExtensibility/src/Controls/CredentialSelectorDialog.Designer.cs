using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility.Controls
{
    partial class CredentialSelectorDialog
    {
        private System.ComponentModel.IContainer components = null;
        private Panel lowePanel;
        private Button btOk;
        private Button btCancel;
        private Panel panel2;
        private Label lHeaderText;

        private FlowLayoutPanelSelectable customFlowPanel;
        private PictureBox pictureBoxSearch;
        private CheckBox cbRemember;

        private Panel panel3;
        private CheckBox cbShowAll;


        /// <summary>
        /// Инициализация контролов
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CredentialSelectorDialog));
            this.lowePanel = new Panel();
            this.cbShowAll = new CheckBox();
            this.cbRemember = new CheckBox();
            this.btOk = new Button();
            this.btCancel = new Button();
            this.pictureBoxSearch = new PictureBox();
            this.panel2 = new Panel();
            this.lHeaderText = new Label();
            this.panel3 = new Panel();
            this.customFlowPanel = new FlowLayoutPanelSelectable();
            this.lowePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxSearch).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lowePanel
            // 
            this.lowePanel.BackColor = SystemColors.Control;
            this.lowePanel.Controls.Add(this.cbShowAll);
            this.lowePanel.Controls.Add(this.cbRemember);
            this.lowePanel.Controls.Add(this.btOk);
            this.lowePanel.Controls.Add(this.btCancel);
            resources.ApplyResources(this.lowePanel, "lowePanel");
            this.lowePanel.Name = "lowePanel";
            this.lowePanel.Paint += new PaintEventHandler(this.lowerPanel_Paint);
            // 
            // cbShowAll
            // 
            resources.ApplyResources(this.cbShowAll, "cbShowAll");
            this.cbShowAll.Name = "cbShowAll";
            this.cbShowAll.UseVisualStyleBackColor = true;
            this.cbShowAll.CheckedChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
            // 
            // cbRemember
            // 
            resources.ApplyResources(this.cbRemember, "cbRemember");
            this.cbRemember.Name = "cbRemember";
            this.cbRemember.UseVisualStyleBackColor = true;
            this.cbRemember.CheckedChanged += new System.EventHandler(this.cbRemember_CheckedChanged);
            // 
            // btOk
            // 
            this.btOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += btOk_Click;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // pictureBoxSearch
            // 
            resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
            this.pictureBoxSearch.Image = Images.indicator_arrows;
            this.pictureBoxSearch.Name = "pictureBoxSearch";
            this.pictureBoxSearch.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = SystemColors.Window;
            this.panel2.Controls.Add(this.lHeaderText);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lHeaderText
            // 
            resources.ApplyResources(this.lHeaderText, "lHeaderText");
            this.lHeaderText.ForeColor = SystemColors.HotTrack;
            this.lHeaderText.Name = "lHeaderText";
            // 
            // panel3
            // 
            this.panel3.BackColor = SystemColors.Window;
            this.panel3.Controls.Add(this.pictureBoxSearch);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // customFlowPanel
            // 
            resources.ApplyResources(this.customFlowPanel, "customFlowPanel");
            this.customFlowPanel.BackColor = SystemColors.Window;
            this.customFlowPanel.Name = "customFlowPanel";
            // 
            // CredentialSelectorDialog
            // 
            this.AcceptButton = btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = btCancel;
            this.Controls.Add(this.customFlowPanel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lowePanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CredentialSelectorDialog";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CredentialSelectorDialog_Load);
            this.Shown += new System.EventHandler(this.CredentialSelectorDialog_Shown);
            this.lowePanel.ResumeLayout(false);
            this.lowePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxSearch).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
