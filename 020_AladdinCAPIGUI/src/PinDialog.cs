/*
 * Shows a modal WinForms prompt for a container password and passes the typed text to a function
 * supplied by the caller. The static Show builds the dialog and uses the container name as its
 * title. Only when the user confirms with OK does it call the PasswordFunction with the password
 * and return that function's result. Cancel, or closing the window, raises
 * OperationCanceledException instead. Authentication and GetAuthentication wrap Show in a
 * PasswordAuthentication; GetAuthentication also ties every prompt to the window whose handle is
 * given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aladdin.CAPI.GUI
{
    ///////////////////////////////////////////////////////////////////////////
    // Диалог ввода пароля (PIN-кода) контейнера
    ///////////////////////////////////////////////////////////////////////////
    public class PinDialog : Form
    {
        // поле ввода пароля
        private TextBox textPassword;

        // конструктор
        public PinDialog(ContainerInfo info)
        {
            // поле ввода пароля
            textPassword = new TextBox();
            textPassword.Name                 = "textPassword";
            // Masks the typed characters with the system password glyph, so the PIN never appears
            // on screen.
            textPassword.UseSystemPasswordChar = true;
            textPassword.Dock                 = DockStyle.Top;

            // кнопки подтверждения и отмены
            Button buttonOK = new Button();
            buttonOK.Name         = "buttonOK";
            buttonOK.Text         = "OK";
            buttonOK.Dock         = DockStyle.Left;
            // A button with a DialogResult closes a modal form with that result when clicked, so
            // no click handler is needed; Show accepts only OK.
            buttonOK.DialogResult = DialogResult.OK;

            Button buttonCancel = new Button();
            buttonCancel.Name         = "buttonCancel";
            buttonCancel.Text         = "Cancel";
            buttonCancel.Dock         = DockStyle.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;

            Panel panelButtons = new Panel();
            panelButtons.Dock   = DockStyle.Bottom;
            // The panel is exactly one button tall, and the client height is set to the text box
            // height plus this panel, so the two rows fill the form with no spare space.
            panelButtons.Height = buttonOK.Height;
            panelButtons.Controls.Add(buttonOK); panelButtons.Controls.Add(buttonCancel);

            Controls.Add(textPassword); Controls.Add(panelButtons);

            // имя контейнера в заголовке
            Text            = info.Name;
            // Enter presses OK and Esc presses Cancel, so the prompt can be used from the keyboard
            // alone.
            AcceptButton    = buttonOK;
            CancelButton    = buttonCancel;
            ClientSize      = new Size(320, textPassword.Height + panelButtons.Height);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition   = FormStartPosition.CenterParent;
            ShowInTaskbar   = false;
            MinimizeBox     = false;
            MaximizeBox     = false;
        }
        // введенный пароль
        public string Password { get { return textPassword.Text; } }

        // запросить пароль и выполнить с ним функцию (сигнатура PasswordCallback)
        public static object Show(ContainerInfo info, PasswordFunction function)
        {
            // With a null owner, ShowDialog uses the currently active window as the parent.
            return Show(null, info, function); 
        }
        // запросить пароль для окна-владельца
        private static object Show(IWin32Window owner, ContainerInfo info, PasswordFunction function)
        {
            // ShowDialog does not dispose the form when it closes, so the using block frees it
            // after the password has been read and the function has run.
            using (PinDialog dialog = new PinDialog(info))
            {
                // при отмене операция прерывается
                if (dialog.ShowDialog(owner) != DialogResult.OK) throw new OperationCanceledException();

                // выполнить функцию с паролем
                return function(dialog.Password);
            }
        }
        // аутентификация с запросом пароля
        public static Authentication Authentication
        {
            // The method group binds to the public two-argument Show, the only overload that
            // matches the delegate; every read of the property creates a new authentication
            // object.
            get { return new PasswordAuthentication(Show); }
        }
        // аутентификация с запросом пароля для окна-владельца
        public static Authentication GetAuthentication(IntPtr hwnd)
        {
            // определить окно-владельца
            IWin32Window owner = (hwnd != IntPtr.Zero) ? Control.FromHandle(hwnd) : null; 

            // вернуть аутентификацию
            return new PasswordAuthentication(delegate(ContainerInfo info, PasswordFunction function)
            {
                // The delegate captures owner once, so every prompt from this authentication is
                // centred on the same window. A zero handle, or a handle that does not belong to a
                // WinForms control, leaves owner null and acts like Show without an owner.
                return Show(owner, info, function); 
            }); 
        }
    }
}
