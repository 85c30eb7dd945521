namespace MelmeLin.CAPI.Adapter.UI
{
    partial class FingerPrintsAuthForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FingerPrintsAuthForm));
            this.btnAccept = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.handsView = new FingerPrintHandsView();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbPin = new System.Windows.Forms.GroupBox();
            this.tbPin = new System.Windows.Forms.TextBox();
            this.lblPinInfo = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.gbPin.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAccept
            // 
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.handsView);
            this.panel1.Name = "panel1";
            // 
            // handsView
            // 
            resources.ApplyResources(this.handsView, "handsView");
            this.handsView.BackColor = System.Drawing.SystemColors.Window;
            this.handsView.Name = "handsView";
            this.handsView.SelectedFingerNumber = 1;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gbPin
            // 
            resources.ApplyResources(this.gbPin, "gbPin");
            this.gbPin.Controls.Add(this.tbPin);
            this.gbPin.Controls.Add(this.lblPinInfo);
            this.gbPin.Name = "gbPin";
            this.gbPin.TabStop = false;
            // 
            // tbPin
            // 
            resources.ApplyResources(this.tbPin, "tbPin");
            this.tbPin.Name = "tbPin";
            this.tbPin.UseSystemPasswordChar = true;
            // 
            // lblPinInfo
            // 
            resources.ApplyResources(this.lblPinInfo, "lblPinInfo");
            this.lblPinInfo.ForeColor = System.Drawing.Color.Blue;
            this.lblPinInfo.Name = "lblPinInfo";
            // 
            // FingerPrintsAuthForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.gbPin);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAccept);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FingerPrintsAuthForm";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FingerPrintsAuthForm_FormClosed);
            this.Load += new System.EventHandler(this.FingerPrintsAuthForm_Load);
            this.panel1.ResumeLayout(false);
            this.gbPin.ResumeLayout(false);
            this.gbPin.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Panel panel1;
        private FingerPrintHandsView handsView;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbPin;
        private System.Windows.Forms.Label lblPinInfo;
        private System.Windows.Forms.TextBox tbPin;
    }
}
