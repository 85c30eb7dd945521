/*
 * Collects a new PIN twice for a named token in a modal dialog and passes it to a callback
 * supplied by the caller. Each keystroke re-runs the emptiness and match checks, which show or
 * clear the red error label and enable or disable OK. Clicking OK repeats both checks and then
 * calls the callback. If the callback throws, its message is shown and the dialog stays open;
 * otherwise the dialog closes with OK. The token label is stored by the constructor and copied to
 * the form only on Load.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;

using MelmeLin.Common.Bio;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI
{
	/// <summary>
	/// Диалог ввода нового пароля для инициализации
	/// </summary>
	public class SetPINDialog : Form, IDialog
	{
		#region Конструкторы
		public SetPINDialog()
		{
			InitializeComponent();

			// Outside the designer this constructor always throws, so callers must use the
			// overload that takes a token label and a callback.
			if (!DesignMode)
				throw new InvalidOperationException("Do not use default (empty) constructor!");
				}

		/// <summary>
		/// Both arguments are checked before any control is built. The callback receives the PIN
		/// and rejects it by throwing.
		/// </summary>
		public SetPINDialog(string tokenLabel, Action<string> validationCallback)
			{
			Helpers.CheckNullOrEmpty(tokenLabel, "tokenLabel");
			Helpers.CheckNull(validationCallback, "validationCallback");

			m_ValidationCallback = validationCallback;

			InitializeComponent();

			m_TokenLabel = tokenLabel;
				}
		#endregion

		#region Свойства
		/// <summary>
		/// Пароль
		/// </summary>
		[TraceSecret]
		public string PIN 
			{
			get { return textBoxPIN.Text; }
			}
		#endregion
		

		#region Обработчики событий
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Both checks run again at click time, so the callback never sees an empty or
			// unmatched PIN, whatever state the button was left in.
			if(!ValidatePasswordAndConfirmation())
				{
				// The designer gives OK a DialogResult of OK. Without this reset the form would
				// close despite the failed check.
				DialogResult = DialogResult.None;
				return;
				}

			try
				{
				// A callback that throws keeps the dialog open with its message, and OK stays
				// disabled until the next edit runs the checks again.
				m_ValidationCallback(PIN);
				DialogResult = DialogResult.OK;
				Close();
				}
			catch (Exception ex)
				{
				lPINError.Visible = true;
				lPINError.Text = ex.Message;
				DialogResult = DialogResult.None;
				buttonOK.Enabled = false;
				}
			}

		private void textBoxPIN_TextChanged([TraceSecret] object sender, EventArgs e)
			{
			// The confirmation check runs second, so its result decides the final error text and
			// OK state.
			ValidatePassword();
			ValidatePasswordConfirmation();
			}

		private void textBoxConfitmPIN_TextChanged([TraceSecret] object sender, EventArgs e)
			{
			ValidatePasswordConfirmation();
			}

		private void PINDialog_Load(object sender, EventArgs e)
			{
			labelTokenName.Text = m_TokenLabel;
			}

		private bool ValidatePassword()
			{
			bool result = false;

			if (string.IsNullOrEmpty(textBoxPIN.Text))
				{
				this.lPINError.Visible = true;
				this.lPINError.Text = Localization.Messages.WIZ_PIN_IS_EMPTY;
				this.buttonOK.Enabled = false;
				result = false;
				}
			else
				{
				buttonOK.Enabled = true;
				result = true;
				}
			return result;
			}

		private bool ValidatePasswordConfirmation()
			{
			bool result = false;

			// This is a plain ordinal comparison: "1234" and "1234 " differ, and two empty boxes
			// count as matching.
			if (textBoxPIN.Text != this.textBoxConfitmPIN.Text)
				{
				this.lPINError.Text = Localization.Messages.WIZ_PIN_RECONFIRM;
				this.lPINError.Visible = true;
				this.buttonOK.Enabled = false;
				}
			else
				{
				this.lPINError.Text = "";
				this.lPINError.Visible = false;
				this.buttonOK.Enabled = true;
				result = true;
				}

			return result;
			}

		private bool ValidatePasswordAndConfirmation()
			{
			// Focus goes to the first box that fails, checking the PIN box before the confirmation
			// box.
			if(!ValidatePassword())
				{
				textBoxPIN.Focus();
				return false;
				}
			
			if (!ValidatePasswordConfirmation())
				{
				textBoxConfitmPIN.Focus();
				return false;
				}

			return true;
			}
		
		private void SetPINDialog_Shown(object sender, EventArgs e)
			{
			textBoxPIN.Focus();
			// OK starts disabled until a text change re-enables it.
			this.buttonOK.Enabled = false;
			}

		/// <summary>
		/// Очистка используемых ресурсов.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
			{
			if (disposing && (components != null)) 
				{
				components.Dispose();
				}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм

		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetPINDialog));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxPIN = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
			this.labelTokenName = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lPINError = new System.Windows.Forms.Label();
			this.textBoxConfitmPIN = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// textBoxPIN
			// 
			resources.ApplyResources(this.textBoxPIN, "textBoxPIN");
			this.textBoxPIN.Name = "textBoxPIN";
			this.textBoxPIN.UseSystemPasswordChar = true;
			this.textBoxPIN.TextChanged += new System.EventHandler(this.textBoxPIN_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// languageIndicator1
			// 
			this.languageIndicator1.AttachedTo = this.textBoxPIN;
			this.languageIndicator1.BackColor = System.Drawing.Color.RoyalBlue;
			this.languageIndicator1.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.languageIndicator1, "languageIndicator1");
			this.languageIndicator1.Name = "languageIndicator1";
			this.languageIndicator1.TabStop = false;
			// 
			// labelTokenName
			// 
			this.labelTokenName.AutoEllipsis = true;
			this.labelTokenName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelTokenName, "labelTokenName");
			this.labelTokenName.Name = "labelTokenName";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Image = global::MelmeLin.Common.UI.Localization.Resources.PinDialogBanner;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// lPINError
			// 
			this.lPINError.AutoEllipsis = true;
			this.lPINError.ForeColor = System.Drawing.Color.Red;
			resources.ApplyResources(this.lPINError, "lPINError");
			this.lPINError.Name = "lPINError";
			// 
			// textBoxConfitmPIN
			// 
			resources.ApplyResources(this.textBoxConfitmPIN, "textBoxConfitmPIN");
			this.textBoxConfitmPIN.Name = "textBoxConfitmPIN";
			this.textBoxConfitmPIN.UseSystemPasswordChar = true;
			this.textBoxConfitmPIN.TextChanged += new System.EventHandler(this.textBoxConfitmPIN_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// languageIndicator2
			// 
			this.languageIndicator2.AttachedTo = this.textBoxConfitmPIN;
			this.languageIndicator2.BackColor = System.Drawing.Color.RoyalBlue;
			this.languageIndicator2.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.languageIndicator2, "languageIndicator2");
			this.languageIndicator2.Name = "languageIndicator2";
			this.languageIndicator2.TabStop = false;
			// 
			// PINDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.lPINError);
			this.Controls.Add(this.labelTokenName);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.languageIndicator2);
			this.Controls.Add(this.languageIndicator1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxConfitmPIN);
			this.Controls.Add(this.textBoxPIN);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetPINDialog";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.PINDialog_Load);
			this.Shown += new System.EventHandler(this.SetPINDialog_Shown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();


				}
		#endregion

		#endregion

		#region IDialog Members

		/// <summary>
		/// Routes the interface call to Form.ShowDialog, so the result is the DialogResult set by
		/// the button handlers.
		/// </summary>
		DialogResult IDialog.ShowDialog(IWin32Window owner)
			{
			return this.ShowDialog(owner);
			}

		#endregion

		#region Поля

		private string m_TokenLabel = string.Empty;
		private Action<string> m_ValidationCallback;

		#endregion

		#region

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxPIN;
		private System.Windows.Forms.Label label3;
		private LanguageIndicator languageIndicator1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelTokenName;
		private System.Windows.Forms.Label lPINError;
		private System.Windows.Forms.TextBox textBoxConfitmPIN;
		private System.Windows.Forms.Label label1;
		private LanguageIndicator languageIndicator2;
		private System.ComponentModel.IContainer components;

		#endregion
		}
	}
