namespace MelmeLin.Common.UI.Wizards.Tokens
{
    partial class RestoreTokenPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreTokenPage));
            this._lblRestoreNotAvailable = new System.Windows.Forms.Label();
            this._lblRestoreMode = new System.Windows.Forms.Label();
            this._rbRevoke = new System.Windows.Forms.RadioButton();
            this._rbRevokeWithRestore = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this._lblRestoreNotAvailable);
            this.panelPlaceholder.Controls.Add(this._lblRestoreMode);
            this.panelPlaceholder.Controls.Add(this._rbRevoke);
            this.panelPlaceholder.Controls.Add(this._rbRevokeWithRestore);
            resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
            // 
            // _lblRestoreNotAvailable
            // 
            this._lblRestoreNotAvailable.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this._lblRestoreNotAvailable, "_lblRestoreNotAvailable");
            this._lblRestoreNotAvailable.Name = "_lblRestoreNotAvailable";
            // 
            // _lblRestoreMode
            // 
            resources.ApplyResources(this._lblRestoreMode, "_lblRestoreMode");
            this._lblRestoreMode.Name = "_lblRestoreMode";
            // 
            // _rbRevoke
            // 
            resources.ApplyResources(this._rbRevoke, "_rbRevoke");
            this._rbRevoke.Name = "_rbRevoke";
            this._rbRevoke.UseVisualStyleBackColor = true;
            // 
            // _rbRevokeWithRestore
            // 
            resources.ApplyResources(this._rbRevokeWithRestore, "_rbRevokeWithRestore");
            this._rbRevokeWithRestore.Name = "_rbRevokeWithRestore";
            this._rbRevokeWithRestore.UseVisualStyleBackColor = true;
            // 
            // RestoreTokenPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RestoreTokenPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _lblRestoreNotAvailable;
        private System.Windows.Forms.Label _lblRestoreMode;
        private System.Windows.Forms.RadioButton _rbRevoke;
        private System.Windows.Forms.RadioButton _rbRevokeWithRestore;
    }
}
