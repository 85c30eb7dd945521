/*
 * Collects a masked PUK under a title taken from the applet's display name. On OK it passes the
 * dialog and the PUK to the apply callback. The form closes with OK only if the callback returns,
 * and a null callback means OK just closes.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using SYRERIX.Common.Net35Extensions.UI;

namespace MelmeLin.Common.UI
{
    /// <summary>
    /// Ввод PUK-кода апплета. OK выполняет разблокировку обратным вызовом; при ошибке диалог
    /// показывает ее и остается открытым.
    /// </summary>
    public class UnlockPinByPukDialog : Form
    {
        private readonly ITokenApplet _applet;
        private readonly Action<UnlockPinByPukDialog, string> _apply;

        private Label lPuk;
        private TextBox tbPuk;
        private Button btnOK;
        private Button btnCancel;

        public UnlockPinByPukDialog(ITokenApplet applet, Action<UnlockPinByPukDialog, string> apply)
        {
            // Only applet is checked, since its DisplayName becomes the title; apply may be null.
            SYRERIX.Common.Helpers.CheckNull(applet, "applet");
            _applet = applet;
            _apply = apply;
            InitializeComponent();
            Text = applet.DisplayName;
        }

        public string Puk
        {
            get { return tbPuk.Text; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (_apply != null)
                    _apply(this, Puk);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The error box is owned by this dialog and uses its title, the applet name, as
                // its caption.
                ErrorMessageBox2.Show(this, ex, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                DialogResult = DialogResult.None;
            }
        }

        private void InitializeComponent()
        {
            lPuk = new Label { Name = "lPuk", Text = "PUK", AutoSize = true, Left = 12, Top = 15 };
            tbPuk = new TextBox { Name = "tbPuk", UseSystemPasswordChar = true, Left = 80, Top = 12, Width = 200 };
            btnOK = new Button { Name = "btnOK", Text = "OK", Left = 124, Top = 45 };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 205, Top = 45, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(295, 80);
            Controls.AddRange(new Control[] { lPuk, tbPuk, btnOK, btnCancel });
        }
    }
}
