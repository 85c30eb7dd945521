/*
 * Asks for a certificate subject common name in a modal WinForms dialog and encodes it as a
 * distinguished name. OK is wired to a handler rather than to a fixed DialogResult. An empty or
 * whitespace-only name therefore shows red error text and keeps the dialog open, and only a
 * non-empty name closes it with OK. After ShowDialog returns OK, callers read CommonName or the
 * encoded Subject; both re-read the text box on each access.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Aladdin.ASN1;

namespace Aladdin.CAPI.GUI
{
    ///////////////////////////////////////////////////////////////////////////
    // Диалог задания имени субъекта сертификата (атрибут CN обязателен)
    ///////////////////////////////////////////////////////////////////////////
    public class SubjectDialog : Form
    {
        // поле ввода общего имени и сообщение об ошибке
        private TextBox textCommonName; private Label labelError;

        // конструктор
        public SubjectDialog()
        {
            // надпись поля
            Label labelCommonName = new Label();
            labelCommonName.Name     = "labelCommonName";
            labelCommonName.Text     = Resource.CommonName;
            labelCommonName.Dock     = DockStyle.Top;

            // поле ввода общего имени
            textCommonName = new TextBox();
            textCommonName.Name = "textCommonName";
            textCommonName.Dock = DockStyle.Top;

            // сообщение об ошибке
            labelError = new Label();
            labelError.Name      = "labelError";
            labelError.Dock      = DockStyle.Top;
            // The label starts empty, so the error row takes up its height but shows nothing until
            // OnOK fills it.
            labelError.ForeColor = Color.Red;

            // кнопки подтверждения и отмены
            Button buttonOK = new Button();
            buttonOK.Name   = "buttonOK";
            buttonOK.Text   = "OK";
            buttonOK.Dock   = DockStyle.Left;
            // OK sets no DialogResult of its own; OnOK assigns one only after the name passes the
            // check, so an invalid name leaves the dialog open.
            buttonOK.Click += OnOK;

            Button buttonCancel = new Button();
            buttonCancel.Name         = "buttonCancel";
            buttonCancel.Text         = "Cancel";
            buttonCancel.Dock         = DockStyle.Right;
            // Cancel closes the dialog at once with Cancel and skips the name check.
            buttonCancel.DialogResult = DialogResult.Cancel;

            Panel panelButtons = new Panel();
            panelButtons.Dock   = DockStyle.Bottom;
            panelButtons.Height = buttonOK.Height;
            panelButtons.Controls.Add(buttonOK); panelButtons.Controls.Add(buttonCancel);

            // элементы добавляются снизу вверх
            Controls.Add(labelError); Controls.Add(textCommonName); 
            Controls.Add(labelCommonName); Controls.Add(panelButtons);

            // Pressing Enter goes through the OK button's click, so it runs the same check as a
            // mouse click.
            AcceptButton    = buttonOK;
            CancelButton    = buttonCancel;
            // The height adds up the four docked rows so they fill the client area exactly; the
            // width is fixed at 360.
            ClientSize      = new Size(360, labelCommonName.Height + 
                textCommonName.Height + labelError.Height + panelButtons.Height);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition   = FormStartPosition.CenterParent;
            ShowInTaskbar   = false;
            MinimizeBox     = false;
            MaximizeBox     = false;
        }
        // общее имя
        public string CommonName { get { return textCommonName.Text.Trim(); } }

        // закодированное имя субъекта
        public IEncodable Subject 
        { 
            // Encodes the trimmed text as a single CN attribute; for example, the text "  Test  "
            // becomes "CN=Test".
            get { return PKI.EncodeDistinguishedName("CN=" + CommonName); }
        }
        // обработчик подтверждения
        private void OnOK(object sender, EventArgs e)
        {
            // атрибут CN обязателен
            if (CommonName.Length == 0) { labelError.Text = Resource.ErrorSubjectName; return; }

            // закрыть диалог
            DialogResult = DialogResult.OK; 
        }
    }
}
