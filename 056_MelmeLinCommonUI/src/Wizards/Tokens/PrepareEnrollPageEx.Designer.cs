namespace MelmeLin.Common.UI.Wizards.Tokens
{
    partial class PrepareEnrollPageEx
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareEnrollPageEx));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxSearch = new System.Windows.Forms.PictureBox();
            this.pictureBoxProgress = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPukStatusValue = new System.Windows.Forms.Label();
            this.lblPukStatus = new System.Windows.Forms.Label();
            this.lActionValue = new System.Windows.Forms.Label();
            this.lActionCaption = new System.Windows.Forms.Label();
            this.lTokenInfoValue = new System.Windows.Forms.Label();
            this.lTokenInfoCaption = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.progressPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.progressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.tableLayoutPanel3);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // pictureBoxSearch
            // 
            this.pictureBoxSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxSearch.Image = global::MelmeLin.Common.UI.Localization.Resources.indicator_arrows_static;
            resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
            this.pictureBoxSearch.Name = "pictureBoxSearch";
            this.pictureBoxSearch.TabStop = false;
            this.pictureBoxSearch.Click += new System.EventHandler(this.pictureBoxSearch_Click);
            // 
            // pictureBoxProgress
            // 
            this.pictureBoxProgress.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBoxProgress.Image = global::MelmeLin.Common.UI.Localization.Resources.indicator_arrows;
            resources.ApplyResources(this.pictureBoxProgress, "pictureBoxProgress");
            this.pictureBoxProgress.Name = "pictureBoxProgress";
            this.pictureBoxProgress.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel2.Controls.Add(this.lblPukStatusValue, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblPukStatus, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lActionValue, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.lActionCaption, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lTokenInfoValue, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lTokenInfoCaption, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.progressPanel, 2, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // lblPukStatusValue
            // 
            this.lblPukStatusValue.AutoEllipsis = true;
            resources.ApplyResources(this.lblPukStatusValue, "lblPukStatusValue");
            this.lblPukStatusValue.Name = "lblPukStatusValue";
            // 
            // lblPukStatus
            // 
            resources.ApplyResources(this.lblPukStatus, "lblPukStatus");
            this.lblPukStatus.Name = "lblPukStatus";
            // 
            // lActionValue
            // 
            this.lActionValue.AutoEllipsis = true;
            resources.ApplyResources(this.lActionValue, "lActionValue");
            this.lActionValue.Name = "lActionValue";
            // 
            // lActionCaption
            // 
            resources.ApplyResources(this.lActionCaption, "lActionCaption");
            this.lActionCaption.Name = "lActionCaption";
            // 
            // lTokenInfoValue
            // 
            this.lTokenInfoValue.AutoEllipsis = true;
            resources.ApplyResources(this.lTokenInfoValue, "lTokenInfoValue");
            this.lTokenInfoValue.Name = "lTokenInfoValue";
            // 
            // lTokenInfoCaption
            // 
            resources.ApplyResources(this.lTokenInfoCaption, "lTokenInfoCaption");
            this.lTokenInfoCaption.Name = "lTokenInfoCaption";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupBox1, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // progressPanel
            // 
            this.progressPanel.Controls.Add(this.pictureBoxSearch);
            this.progressPanel.Controls.Add(this.pictureBoxProgress);
            resources.ApplyResources(this.progressPanel, "progressPanel");
            this.progressPanel.Name = "progressPanel";
            // 
            // PrepareEnrollPageEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PrepareEnrollPageEx";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.progressPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pictureBoxSearch;
        private System.Windows.Forms.PictureBox pictureBoxProgress;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lActionValue;
        private System.Windows.Forms.Label lActionCaption;
        private System.Windows.Forms.Label lTokenInfoValue;
        private System.Windows.Forms.Label lTokenInfoCaption;
        private System.Windows.Forms.Label lblPukStatusValue;
        private System.Windows.Forms.Label lblPukStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel progressPanel;
    }
}
