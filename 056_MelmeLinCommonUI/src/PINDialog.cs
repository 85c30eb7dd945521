/*
 * Asks for a token PIN, showing the token label above a masked input, and passes the PIN to the
 * caller's validation callback before closing. The dialog ends with OK only when the callback
 * returns normally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SYRERIX.Common.Tracing;

using MelmeLin.Common.Bio;

namespace MelmeLin.Common.UI
{
	/// <summary>
	/// Диалог ввода PIN-кода
	/// </summary>
	public class PINDialog : Form, IDialog
	{
		private Label labelTokenName;
		private TextBox textBoxPIN;
		private Label lPINError;
		private Button buttonOK;
		private Button buttonCancel;

		private readonly Action<string> m_ValidationCallback;

		public PINDialog(string tokenLabel, Action<string> validationCallback)
		{
			Helpers.CheckNull(validationCallback, "validationCallback");
			m_ValidationCallback = validationCallback;
			InitializeComponent();
			labelTokenName.Text = tokenLabel;
		}

		/// <summary>
		/// PIN-код
		/// </summary>
		[TraceSecret]
		public string PIN
		{
			get { return textBoxPIN.Text; }
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// An empty PIN is refused here without calling the callback. Setting DialogResult to
			// None keeps the form open for another try.
			if (string.IsNullOrEmpty(PIN))
			{
				lPINError.Text = Localization.Messages.WIZ_PIN_IS_EMPTY;
				lPINError.Visible = true;
				DialogResult = DialogResult.None;
				return;
			}
			try
			{
				// A rejected PIN keeps the dialog open with the callback's message.
				m_ValidationCallback(PIN);
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				lPINError.Text = ex.Message;
				lPINError.Visible = true;
				DialogResult = DialogResult.None;
			}
		}

		private void InitializeComponent()
		{
			this.labelTokenName = new Label();
			this.textBoxPIN = new TextBox();
			this.lPINError = new Label();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.labelTokenName.SetBounds(12, 12, 300, 20);
			this.labelTokenName.Name = "labelTokenName";
			this.textBoxPIN.SetBounds(12, 36, 300, 20);
			this.textBoxPIN.Name = "textBoxPIN";
			this.textBoxPIN.UseSystemPasswordChar = true;
			this.lPINError.SetBounds(12, 60, 300, 20);
			this.lPINError.Name = "lPINError";
			this.lPINError.ForeColor = Color.Red;
			this.lPINError.Visible = false;
			this.buttonOK.SetBounds(156, 86, 75, 23);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.SetBounds(237, 86, 75, 23);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(324, 121);
			this.Controls.AddRange(new Control[] { this.labelTokenName, this.textBoxPIN, this.lPINError, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PINDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
