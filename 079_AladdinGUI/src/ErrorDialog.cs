/*
 * A modal window that shows an exception. A read-only, scrollable text box holds the message, a
 * blank line, then the full exception.ToString() text. A single OK button below the box closes the
 * window. The static Show creates the window, runs it modally and disposes it when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aladdin.GUI
{
    ///////////////////////////////////////////////////////////////////////////
    // Диалог вывода сообщения об ошибке
    ///////////////////////////////////////////////////////////////////////////
    public class ErrorDialog : Form
    {
        // описание ошибки
        private TextBox textError;

        // конструктор
        public ErrorDialog(string caption, Exception exception)
        {
            // текст ошибки и подробности
            textError = new TextBox();
            textError.Name       = "textError";
            textError.Multiline  = true;
            textError.ReadOnly   = true;
            textError.ScrollBars = ScrollBars.Both;
            textError.Dock       = DockStyle.Fill;
            // The message appears first and again inside the ToString text, so the first line can
            // be read at a glance.
            textError.Text       = exception.Message + System.Environment.NewLine + 
                System.Environment.NewLine + exception.ToString();

            // кнопка закрытия
            Button buttonOK = new Button();
            buttonOK.Name         = "buttonOK";
            buttonOK.Text         = "OK";
            buttonOK.Dock         = DockStyle.Bottom;
            // Setting a DialogResult closes the modal window when the button is clicked.
            buttonOK.DialogResult = DialogResult.OK;

            // The box is added before the button, so the button docks at the bottom first and the
            // filling box takes only the space above it.
            Controls.Add(textError); Controls.Add(buttonOK);

            Text            = caption;
            // The same button serves both Enter and Esc, so either key closes the window.
            AcceptButton    = buttonOK;
            CancelButton    = buttonOK;
            ClientSize      = new Size(480, 240);
            StartPosition   = FormStartPosition.CenterScreen;
            // The window is kept out of the taskbar and has no minimize or maximize box.
            ShowInTaskbar   = false;
            MinimizeBox     = false;
            MaximizeBox     = false;
        }
        // вывести сообщение об ошибке
        public static void Show(string caption, Exception exception)
        {
            // показать диалог
            using (ErrorDialog dialog = new ErrorDialog(caption, exception)) dialog.ShowDialog();
        }
    }
}
