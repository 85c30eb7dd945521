/*
 * A logon control that holds one physical token and shows its label, model name and serial next to
 * a token image. AssignToken must be called before the control is useful; until then both Token
 * and ControlKey are null.
 */
using System;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;

namespace MelmeLin.Client.UI.Extensibility
{
	/// <summary>
	/// Logon with a connected token: shows the token's label, model and serial.
	/// </summary>
	public class SimpleTokenControl : CredentialsUserControl
	{
		private IPhysicalToken _token;

		public SimpleTokenControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Токен, выбранный этим элементом
		/// </summary>
		public IPhysicalToken Token
		{
			get { return _token; }
		}

		public void AssignToken(IPhysicalToken token)
		{
			// A null token is rejected before any state changes, so the previous token and its
			// texts stay.
			if (token == null)
				throw new ArgumentNullException("token", Messages.SimpleTokenControl_InternalError);

			_token = token;
			lTokenLabel.Text = token.GetTokenLabel();
			lModelName.Text = token.ModelName;
			// The three texts are set only here; they are not refreshed later if the token
			// changes.
			lSerial.Text = token.GetTokenSerial();
		}

		/// <summary>
		/// Uses TokenId as the key, so two controls bound to the same token report the same key.
		/// </summary>
		public override string ControlKey
		{
			get { return _token == null ? null : _token.TokenId; }
		}

		#region Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Fixed layout: a 48-pixel image at the left with the three labels stacked 17 pixels apart
		/// to its right.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lTokenLabel = new System.Windows.Forms.Label();
			this.lModelName = new System.Windows.Forms.Label();
			this.lSerial = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::MelmeLin.Client.UI.Extensibility.Localization.Images.token_blue;
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabStop = false;
			// 
			// lTokenLabel
			// 
			this.lTokenLabel.AutoSize = true;
			this.lTokenLabel.Location = new System.Drawing.Point(60, 3);
			this.lTokenLabel.Name = "lTokenLabel";
			// 
			// lModelName
			// 
			this.lModelName.AutoSize = true;
			this.lModelName.Location = new System.Drawing.Point(60, 20);
			this.lModelName.Name = "lModelName";
			// 
			// lSerial
			// 
			this.lSerial.AutoSize = true;
			this.lSerial.Location = new System.Drawing.Point(60, 37);
			this.lSerial.Name = "lSerial";
			// 
			// SimpleTokenControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lSerial);
			this.Controls.Add(this.lModelName);
			this.Controls.Add(this.lTokenLabel);
			this.Controls.Add(this.pictureBox1);
			this.Name = "SimpleTokenControl";
			this.Size = new System.Drawing.Size(280, 56);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lTokenLabel;
		private System.Windows.Forms.Label lModelName;
		private System.Windows.Forms.Label lSerial;
		#endregion
	}
}
