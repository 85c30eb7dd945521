namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    partial class FileSelectionPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MelmeLin.DiagInfo.DiagInfoWizard.FileSelectionPage));
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.lblFileCaption = new System.Windows.Forms.Label();
            this.saveFileDialogArchive = new System.Windows.Forms.SaveFileDialog();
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
            this.panelPlaceholder.Controls.Add(this.buttonBrowse);
            this.panelPlaceholder.Controls.Add(this.textBoxFilename);
            this.panelPlaceholder.Controls.Add(this.lblFileCaption);
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFilename
            // 
            resources.ApplyResources(this.textBoxFilename, "textBoxFilename");
            this.textBoxFilename.Name = "textBoxFilename";
            // 
            // lblFileCaption
            // 
            resources.ApplyResources(this.lblFileCaption, "lblFileCaption");
            this.lblFileCaption.Name = "lblFileCaption";
            // 
            // saveFileDialogArchive
            // 
            this.saveFileDialogArchive.DefaultExt = "zip";
            resources.ApplyResources(this.saveFileDialogArchive, "saveFileDialogArchive");
            this.saveFileDialogArchive.OverwritePrompt = false;
            this.saveFileDialogArchive.SupportMultiDottedExtensions = true;
            // 
            // FileSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FileSelectionPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxFilename;
        private System.Windows.Forms.Label lblFileCaption;
        private System.Windows.Forms.SaveFileDialog saveFileDialogArchive;
    }
}
