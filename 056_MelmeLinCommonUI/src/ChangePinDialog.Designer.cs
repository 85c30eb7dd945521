namespace MelmeLin.Common.UI
{
	partial class ChangePinDialog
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePinDialog));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelTarget = new System.Windows.Forms.Label();
			this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
			this.textBoxCurrentPIN = new System.Windows.Forms.TextBox();
			this.lCurrentPinCaption = new System.Windows.Forms.Label();
			this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
			this.textBoxNewPinConfirm = new System.Windows.Forms.TextBox();
			this.languageIndicator3 = new SYRERIX.Common.UI.LanguageIndicator();
			this.textBoxNewPin = new System.Windows.Forms.TextBox();
			this.lNewPinConfirmCaption = new System.Windows.Forms.Label();
			this.lNewPinCaption = new System.Windows.Forms.Label();
			this.lPINError = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.toolTipPolicy = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Image = global::MelmeLin.Common.UI.Localization.Resources.PinDialogBanner;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			this.toolTipPolicy.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
			// 
			// labelTarget
			// 
			resources.ApplyResources(this.labelTarget, "labelTarget");
			this.labelTarget.AutoEllipsis = true;
			this.labelTarget.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelTarget.Name = "labelTarget";
			this.toolTipPolicy.SetToolTip(this.labelTarget, resources.GetString("labelTarget.ToolTip"));
			// 
			// languageIndicator1
			// 
			resources.ApplyResources(this.languageIndicator1, "languageIndicator1");
			this.languageIndicator1.AttachedTo = this.textBoxCurrentPIN;
			this.languageIndicator1.BackColor = System.Drawing.Color.RoyalBlue;
			this.languageIndicator1.ForeColor = System.Drawing.Color.White;
			this.languageIndicator1.Name = "languageIndicator1";
			this.toolTipPolicy.SetToolTip(this.languageIndicator1, resources.GetString("languageIndicator1.ToolTip"));
			// 
			// textBoxCurrentPIN
			// 
			resources.ApplyResources(this.textBoxCurrentPIN, "textBoxCurrentPIN");
			this.textBoxCurrentPIN.Name = "textBoxCurrentPIN";
			this.toolTipPolicy.SetToolTip(this.textBoxCurrentPIN, resources.GetString("textBoxCurrentPIN.ToolTip"));
			this.textBoxCurrentPIN.UseSystemPasswordChar = true;
			this.textBoxCurrentPIN.TextChanged += new System.EventHandler(this.textBoxPIN_TextChanged);
			// 
			// lCurrentPinCaption
			// 
			resources.ApplyResources(this.lCurrentPinCaption, "lCurrentPinCaption");
			this.lCurrentPinCaption.Name = "lCurrentPinCaption";
			this.toolTipPolicy.SetToolTip(this.lCurrentPinCaption, resources.GetString("lCurrentPinCaption.ToolTip"));
			// 
			// languageIndicator2
			// 
			resources.ApplyResources(this.languageIndicator2, "languageIndicator2");
			this.languageIndicator2.AttachedTo = this.textBoxNewPinConfirm;
			this.languageIndicator2.BackColor = System.Drawing.Color.RoyalBlue;
			this.languageIndicator2.ForeColor = System.Drawing.Color.White;
			this.languageIndicator2.Name = "languageIndicator2";
			this.toolTipPolicy.SetToolTip(this.languageIndicator2, resources.GetString("languageIndicator2.ToolTip"));
			// 
			// textBoxNewPinConfirm
			// 
			resources.ApplyResources(this.textBoxNewPinConfirm, "textBoxNewPinConfirm");
			this.textBoxNewPinConfirm.Name = "textBoxNewPinConfirm";
			this.toolTipPolicy.SetToolTip(this.textBoxNewPinConfirm, resources.GetString("textBoxNewPinConfirm.ToolTip"));
			this.textBoxNewPinConfirm.UseSystemPasswordChar = true;
			this.textBoxNewPinConfirm.TextChanged += new System.EventHandler(this.textBoxNewPinConfirm_TextChanged);
			// 
			// languageIndicator3
			// 
			resources.ApplyResources(this.languageIndicator3, "languageIndicator3");
			this.languageIndicator3.AttachedTo = this.textBoxNewPin;
			this.languageIndicator3.BackColor = System.Drawing.Color.RoyalBlue;
			this.languageIndicator3.ForeColor = System.Drawing.Color.White;
			this.languageIndicator3.Name = "languageIndicator3";
			this.toolTipPolicy.SetToolTip(this.languageIndicator3, resources.GetString("languageIndicator3.ToolTip"));
			// 
			// textBoxNewPin
			// 
			resources.ApplyResources(this.textBoxNewPin, "textBoxNewPin");
			this.textBoxNewPin.Name = "textBoxNewPin";
			this.toolTipPolicy.SetToolTip(this.textBoxNewPin, resources.GetString("textBoxNewPin.ToolTip"));
			this.textBoxNewPin.UseSystemPasswordChar = true;
			this.textBoxNewPin.TextChanged += new System.EventHandler(this.textBoxNewPin_TextChanged);
			// 
			// lNewPinConfirmCaption
			// 
			resources.ApplyResources(this.lNewPinConfirmCaption, "lNewPinConfirmCaption");
			this.lNewPinConfirmCaption.Name = "lNewPinConfirmCaption";
			this.toolTipPolicy.SetToolTip(this.lNewPinConfirmCaption, resources.GetString("lNewPinConfirmCaption.ToolTip"));
			// 
			// lNewPinCaption
			// 
			resources.ApplyResources(this.lNewPinCaption, "lNewPinCaption");
			this.lNewPinCaption.Name = "lNewPinCaption";
			this.toolTipPolicy.SetToolTip(this.lNewPinCaption, resources.GetString("lNewPinCaption.ToolTip"));
			// 
			// lPINError
			// 
			resources.ApplyResources(this.lPINError, "lPINError");
			this.lPINError.AutoEllipsis = true;
			this.lPINError.ForeColor = System.Drawing.Color.Red;
			this.lPINError.Name = "lPINError";
			this.toolTipPolicy.SetToolTip(this.lPINError, resources.GetString("lPINError.ToolTip"));
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.toolTipPolicy.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.toolTipPolicy.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// ChangePinDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.lPINError);
			this.Controls.Add(this.languageIndicator2);
			this.Controls.Add(this.languageIndicator3);
			this.Controls.Add(this.lNewPinConfirmCaption);
			this.Controls.Add(this.lNewPinCaption);
			this.Controls.Add(this.textBoxNewPinConfirm);
			this.Controls.Add(this.textBoxNewPin);
			this.Controls.Add(this.languageIndicator1);
			this.Controls.Add(this.lCurrentPinCaption);
			this.Controls.Add(this.textBoxCurrentPIN);
			this.Controls.Add(this.labelTarget);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangePinDialog";
			this.toolTipPolicy.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Load += new System.EventHandler(this.ChangePinDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelTarget;
		private SYRERIX.Common.UI.LanguageIndicator languageIndicator1;
		private System.Windows.Forms.TextBox textBoxCurrentPIN;
		private SYRERIX.Common.UI.LanguageIndicator languageIndicator2;
		private System.Windows.Forms.TextBox textBoxNewPinConfirm;
		private SYRERIX.Common.UI.LanguageIndicator languageIndicator3;
		private System.Windows.Forms.TextBox textBoxNewPin;
		private System.Windows.Forms.Label lNewPinConfirmCaption;
		private System.Windows.Forms.Label lNewPinCaption;
		private System.Windows.Forms.Label lPINError;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		protected internal System.Windows.Forms.Label lCurrentPinCaption;
		private System.Windows.Forms.ToolTip toolTipPolicy;
	}
}
