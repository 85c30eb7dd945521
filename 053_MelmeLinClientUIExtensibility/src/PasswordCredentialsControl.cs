/*
 * Input control for a user name and a password. Reading IsContentValid marks each empty box
 * through the ErrorProvider and reports whether both are filled. Every text change calls the base
 * CredentialsChanged. On Load each box gets its hint text through a native Win32 message.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility
{
	public partial class PasswordCredentialsControl : CredentialsUserControl
	{
		/// <summary>
		/// Win32 edit-control message that sets the grey hint text shown while a box is empty.
		/// </summary>
		private const int EM_SETCUEBANNER = 0x1501;

		public PasswordCredentialsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Имя пользователя, как его ввели
		/// </summary>
		public virtual string UserName
		{
			get { return tbUserName.Text; }
		}

		/// <summary>
		/// Пароль, как его ввели
		/// </summary>
		public string Password
		{
			get { return tbPassword.Text; }
		}

		/// <summary>
		/// An empty user name or password is refused; the empty field is marked with the message.
		/// </summary>
		public override bool IsContentValid
		{
			get
			{
				// The getter has side effects: every read sets or clears both error marks. For
				// example, the name "bob" with an empty password marks only the password box and
				// returns false.
				errorProvider.SetError(tbUserName, tbUserName.Text.Length == 0 ? Messages.E_EAP_AGENT_EMPTYFIELD : string.Empty);
				errorProvider.SetError(tbPassword, tbPassword.Text.Length == 0 ? Messages.E_EAP_AGENT_EMPTYFIELD : string.Empty);
				return tbUserName.Text.Length > 0 && tbPassword.Text.Length > 0;
			}
		}

		public override string ControlKey
		{
			get { return "password"; }
		}

		/// <summary>
		/// Подсказка в пустом поле имени
		/// </summary>
		protected virtual string UserNamePattern
		{
			get { return Messages.PasswordCredentialsControl_DomainCredentialsControl_AccountSystemUserPattern; }
		}

		private void PasswordCredentialsControl_Load(object sender, EventArgs e)
		{
			SetCueBanner(tbUserName, UserNamePattern);
			SetCueBanner(tbPassword, Messages.PasswordCredentialsControl_DomainCredentialsControl_PasswordPattern);
		}

		private static void SetCueBanner(TextBox textBox, string text)
		{
			try
			{
				// A wParam of 0 makes the hint disappear once the box gets focus. Reading Handle
				// creates the window if it does not exist yet.
				SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, text);
			}
			catch (DllNotFoundException)
			{
				// No user32 outside Windows: the field shows no hint.
			}
			catch (EntryPointNotFoundException)
			{
			}
		}

		private void Credentials_TextChanged(object sender, EventArgs e)
		{
			CredentialsChanged();
		}

		#region Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::MelmeLin.Client.UI.Extensibility.Localization.Images.User1;
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabStop = false;
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(60, 5);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(200, 20);
			this.tbUserName.TabIndex = 0;
			this.tbUserName.TextChanged += new System.EventHandler(this.Credentials_TextChanged);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(60, 31);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.Size = new System.Drawing.Size(200, 20);
			this.tbPassword.TabIndex = 1;
			this.tbPassword.UseSystemPasswordChar = true;
			this.tbPassword.TextChanged += new System.EventHandler(this.Credentials_TextChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// PasswordCredentialsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.tbUserName);
			this.Controls.Add(this.pictureBox1);
			this.Name = "PasswordCredentialsControl";
			this.Size = new System.Drawing.Size(280, 56);
			this.Load += new System.EventHandler(this.PasswordCredentialsControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Protected, so derived controls can read or change the name box directly.
		/// </summary>
		protected System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.ErrorProvider errorProvider;
		#endregion
	}
}
