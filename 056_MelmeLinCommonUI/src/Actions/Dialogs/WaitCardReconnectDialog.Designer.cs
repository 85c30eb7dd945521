namespace MelmeLin.Common.UI.Actions.Dialogs
{
    partial class WaitCardReconnectDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelActionInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelActionInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelActionInfo
            // 
            this.labelActionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelActionInfo.Name = "labelActionInfo";
            this.labelActionInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WaitCardReconnectDialog
            // 
            this.ClientSize = new System.Drawing.Size(360, 100);
            this.Controls.Add(this.labelActionInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitCardReconnectDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
