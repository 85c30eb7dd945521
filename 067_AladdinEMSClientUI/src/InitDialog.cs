/*
 * A modal dialog that collects a PIN and a label for a physical token, in one of two modes. Init
 * mode asks for the PIN twice. Clean mode asks once for the current PIN and hides the confirmation
 * row. The caller passes the token, a proposed label and the mode to the constructor, shows the
 * dialog, then reads PIN and Label. Clicking OK validates the input and sets DialogResult to None
 * on failure so the form stays open; typing in either PIN box hides the error and re-enables OK.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using MelmeLin.Client.UI;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.Client.UI.Localization;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.Client.UI
{
	public class InitDialog : Form
	{
		private readonly string _initWarnMsgPattern = Resources.InitDialog_InitWarnMsgPattern;
		private readonly string _cleanWarnMsgPattern = Resources.InitDialog_CleanWarnMsgPattern;
		private readonly string _emptyPinMsg = Resources.InitDialog_EmptyPinMsg;
		private readonly string _piNsDontMatchMsg = Resources.InitDialog_PinsDontMatchMsg;
		private readonly string _invalidPinMsg = Resources.InitDialog_InvalidPinMsg;
		private readonly string _lockedTokenMsg = Resources.InitDialog_LockedPinMsg;
		private readonly string _unknownErrorMsg = Resources.InitDialog_PinValidationErrorMsg;

		[Trace]
		public InitDialog()
		{
			InitializeComponent();
			// Only the designer may use this constructor; at run time it throws, because Load
			// needs the token set by the other constructor.
			if (!DesignMode)
				throw new InvalidOperationException("Do not use default (empty) constructor!");
		}

		[Trace]
		public InitDialog(IPhysicalToken token, string newLabel, bool isInitMode)
		{
			InitializeComponent();
			this.token = token;
			this.newLabel = newLabel;
			this.isInitMode = isInitMode;
		}

		[Trace]
		private void InitDialog_Load(object sender, EventArgs e)
		{
			Icon = Icons.All_Icon_ARDS_SAM_Agent;

			// A null token passed to the constructor fails here with a NullReferenceException.
			var tokenLabel = token.TokenId;
			// Each pattern gets the token id as {0} and the Cancel button's text as {1}.
			lWarning.Text = isInitMode ?
				string.Format(_initWarnMsgPattern, tokenLabel, btnCancel.Text) :
					string.Format(_cleanWarnMsgPattern, tokenLabel, btnCancel.Text);
			tbTokenName.Text = newLabel;

			// With the confirmation box hidden, btnOK_Click also skips the PIN match check in this
			// mode.
			if (!isInitMode)
			{
				lPIN.Text = Resources.InitDialog_CurrentPinMsg;
				lPINCheck.Visible = false;
				tbPINCheck.Visible = false;
				liPINCheck.Visible = false;
			}
		}

		[TraceSecret]
		public string PIN
		{
			// Returns the raw box text without trimming, so a PIN of spaces passes the empty
			// check.
			[Trace]
			get { return tbPIN.Text; }
		}

		public string Label
		{
			[Trace]
			get { return tbTokenName.Text; }
		}

		private IPhysicalToken token;
		private string newLabel;
		private bool isInitMode;

		[Trace]
		private void btnOK_Click(object sender, EventArgs e)
		{
			// btnOK's DialogResult is OK, so a click closes the form unless a check resets it to
			// None. The empty check runs first: in init mode, "1234" against "1243" reports a
			// mismatch, but an empty PIN reports empty.
			if (string.IsNullOrEmpty(PIN))
			{
				lPINError.Text = _emptyPinMsg; 
				lPINError.Visible = true;
				DialogResult = DialogResult.None;
				return;
			}
			if (isInitMode && tbPIN.Text != tbPINCheck.Text)
			{
				lPINError.Text = _piNsDontMatchMsg; 
				lPINError.Visible = true;
				DialogResult = DialogResult.None;
				return;
			}
            if (!isInitMode)
            {
                PINValidationResult result = PINValidationResult.Valid;
                if (result != PINValidationResult.Valid)
                {
                    lPINError.Visible = true;
                    switch(result)
                    {
                        case PINValidationResult.Invalid: lPINError.Text = _invalidPinMsg; break;
                        case PINValidationResult.TokenLocked: lPINError.Text = _lockedTokenMsg; break;
                        case PINValidationResult.UnknownError: lPINError.Text = _unknownErrorMsg; break;
                    }

                    DialogResult = DialogResult.None;
                    btnOK.Enabled = false;
                }
            }
		}


		[Trace]
		private void tbPIN_PINCheck_TextChanged([TraceSecret] object sender, EventArgs e)
		{
			// Both PIN boxes share this handler, so editing either one clears the error state.
			if (lPINError.Visible) 
				lPINError.Visible = false;

            if (!btnOK.Enabled)
                btnOK.Enabled = true;
		}

		[Trace]
		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer adds container-held components.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		[Trace]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tbPIN = new System.Windows.Forms.TextBox();
			this.lPIN = new System.Windows.Forms.Label();
			this.liPIN = new SYRERIX.Common.UI.LanguageIndicator();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tbTokenName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lWarning = new System.Windows.Forms.Label();
			this.lPINError = new System.Windows.Forms.Label();
			this.liPINCheck = new SYRERIX.Common.UI.LanguageIndicator();
			this.tbPINCheck = new System.Windows.Forms.TextBox();
			this.lPINCheck = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// tbPIN
			// 
			resources.ApplyResources(this.tbPIN, "tbPIN");
			this.tbPIN.Name = "tbPIN";
			this.tbPIN.UseSystemPasswordChar = true;
			this.tbPIN.TextChanged += new System.EventHandler(this.tbPIN_PINCheck_TextChanged);
			// 
			// lPIN
			// 
			resources.ApplyResources(this.lPIN, "lPIN");
			this.lPIN.Name = "lPIN";
			// 
			// liPIN
			// 
			resources.ApplyResources(this.liPIN, "liPIN");
			this.liPIN.AttachedTo = this.tbPIN;
			this.liPIN.BackColor = System.Drawing.Color.RoyalBlue;
			this.liPIN.ForeColor = System.Drawing.Color.White;
			this.liPIN.Name = "liPIN";
			this.liPIN.TabStop = false;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Image = global::Aladdin.EMS.Client.UI.Localization.Images.PinDialogBanner;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// tbTokenName
			// 
			resources.ApplyResources(this.tbTokenName, "tbTokenName");
			this.tbTokenName.Name = "tbTokenName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// lWarning
			// 
			resources.ApplyResources(this.lWarning, "lWarning");
			this.lWarning.AutoEllipsis = true;
			this.lWarning.Name = "lWarning";
			// 
			// lPINError
			// 
			resources.ApplyResources(this.lPINError, "lPINError");
			this.lPINError.ForeColor = System.Drawing.Color.Red;
			this.lPINError.Name = "lPINError";
			// 
			// liPINCheck
			// 
			resources.ApplyResources(this.liPINCheck, "liPINCheck");
			this.liPINCheck.AttachedTo = this.tbPINCheck;
			this.liPINCheck.BackColor = System.Drawing.Color.RoyalBlue;
			this.liPINCheck.ForeColor = System.Drawing.Color.White;
			this.liPINCheck.Name = "liPINCheck";
			this.liPINCheck.TabStop = false;
			// 
			// tbPINCheck
			// 
			resources.ApplyResources(this.tbPINCheck, "tbPINCheck");
			this.tbPINCheck.Name = "tbPINCheck";
			this.tbPINCheck.UseSystemPasswordChar = true;
			this.tbPINCheck.TextChanged += new System.EventHandler(this.tbPIN_PINCheck_TextChanged);
			// 
			// lPINCheck
			// 
			resources.ApplyResources(this.lPINCheck, "lPINCheck");
			this.lPINCheck.Name = "lPINCheck";
			// 
			// InitDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.liPINCheck);
			this.Controls.Add(this.lPINCheck);
			this.Controls.Add(this.tbPINCheck);
			this.Controls.Add(this.lPINError);
			this.Controls.Add(this.lWarning);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbTokenName);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.liPIN);
			this.Controls.Add(this.lPIN);
			this.Controls.Add(this.tbPIN);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InitDialog";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.InitDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// These controls are created and laid out in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox tbPIN;
		private System.Windows.Forms.Label lPIN;
		private SYRERIX.Common.UI.LanguageIndicator liPIN;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox tbTokenName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lWarning;
		private System.Windows.Forms.Label lPINError;
		private SYRERIX.Common.UI.LanguageIndicator liPINCheck;
		private System.Windows.Forms.TextBox tbPINCheck;
		private System.Windows.Forms.Label lPINCheck;
    }
}
