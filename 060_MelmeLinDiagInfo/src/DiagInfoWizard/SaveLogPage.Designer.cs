namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    partial class SaveLogPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MelmeLin.DiagInfo.DiagInfoWizard.SaveLogPage));
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.lblProcessDiagInfoCompletedCaption = new System.Windows.Forms.Label();
            this.saveFileDialogReport = new System.Windows.Forms.SaveFileDialog();
            this.lblDataSavedInFileCaption = new System.Windows.Forms.Label();
            this.labelOutFileName = new System.Windows.Forms.Label();
            this.lblSaveReportCaption = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.lblSaveReportCaption);
            this.panelPlaceholder.Controls.Add(this.labelOutFileName);
            this.panelPlaceholder.Controls.Add(this.lblDataSavedInFileCaption);
            this.panelPlaceholder.Controls.Add(this.buttonBrowse);
            this.panelPlaceholder.Controls.Add(this.lblProcessDiagInfoCompletedCaption);
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // lblProcessDiagInfoCompletedCaption
            // 
            resources.ApplyResources(this.lblProcessDiagInfoCompletedCaption, "lblProcessDiagInfoCompletedCaption");
            this.lblProcessDiagInfoCompletedCaption.Name = "lblProcessDiagInfoCompletedCaption";
            // 
            // saveFileDialogReport
            // 
            resources.ApplyResources(this.saveFileDialogReport, "saveFileDialogReport");
            this.saveFileDialogReport.SupportMultiDottedExtensions = true;
            // 
            // lblDataSavedInFileCaption
            // 
            resources.ApplyResources(this.lblDataSavedInFileCaption, "lblDataSavedInFileCaption");
            this.lblDataSavedInFileCaption.Name = "lblDataSavedInFileCaption";
            // 
            // labelOutFileName
            // 
            this.labelOutFileName.AutoEllipsis = true;
            resources.ApplyResources(this.labelOutFileName, "labelOutFileName");
            this.labelOutFileName.Name = "labelOutFileName";
            // 
            // lblSaveReportCaption
            // 
            resources.ApplyResources(this.lblSaveReportCaption, "lblSaveReportCaption");
            this.lblSaveReportCaption.Name = "lblSaveReportCaption";
            // 
            // SaveLogPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SaveLogPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label lblProcessDiagInfoCompletedCaption;
        private System.Windows.Forms.SaveFileDialog saveFileDialogReport;
        private System.Windows.Forms.Label lblSaveReportCaption;
        private System.Windows.Forms.Label labelOutFileName;
        private System.Windows.Forms.Label lblDataSavedInFileCaption;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
