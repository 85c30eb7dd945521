namespace MelmeLin.Common.UI.Wizards.Tokens
{
    partial class RevokeReasonPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [SYRERIX.Common.Tracing.Trace]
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
        [SYRERIX.Common.Tracing.Trace]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevokeReasonPage));
            this.lblActionReason = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbRevokeReason = new System.Windows.Forms.ComboBox();
            this.txbComment = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.txbComment);
            this.panelPlaceholder.Controls.Add(this.cmbRevokeReason);
            this.panelPlaceholder.Controls.Add(this.lblActionReason);
            this.panelPlaceholder.Controls.Add(this.label1);
            // 
            // lblActionReason
            // 
            resources.ApplyResources(this.lblActionReason, "lblActionReason");
            this.lblActionReason.Name = "lblActionReason";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbRevokeReason
            // 
            this.cmbRevokeReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRevokeReason.FormattingEnabled = true;
            resources.ApplyResources(this.cmbRevokeReason, "cmbRevokeReason");
            this.cmbRevokeReason.Name = "cmbRevokeReason";
            // 
            // txbComment
            // 
            resources.ApplyResources(this.txbComment, "txbComment");
            this.txbComment.Name = "txbComment";
            this.txbComment.MaxLength = 250;
            // 
            // RevokeReasonPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RevokeReasonPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblActionReason;
        private System.Windows.Forms.ComboBox cmbRevokeReason;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox txbComment;

    }
}
