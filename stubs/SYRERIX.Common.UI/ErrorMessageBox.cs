// Stand-in for SYRERIX.Common.UI.ErrorMessageBox (SYRERIX framework, not in the tree): a message box
// for errors, with the program's banner on top and the exception details behind a button.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    /// <summary>Where a picture set through ErrorMessageBox.SetPicture is shown.</summary>
    public enum EPictureType
    {
        Top,
        Banner
    }

    public static class ErrorMessageBox
    {
        private static readonly Dictionary<EPictureType, Image> s_Pictures = new Dictionary<EPictureType, Image>();

        public static void SetPicture(EPictureType where, Image picture)
        {
            lock (s_Pictures)
                s_Pictures[where] = picture;
        }

        public static DialogResult Show(Exception ex, string text, string caption)
        {
            return Show(null, ex, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Show(Exception ex, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(null, ex, text, caption, buttons, MessageBoxIcon.Error);
        }

        public static DialogResult Show(Exception ex, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            return Show(null, ex, text, caption, buttons, icon);
        }

        public static DialogResult Show(Exception ex, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, DateTime created)
        {
            return Show(null, ex, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, 0, created);
        }

        public static DialogResult Show(IWin32Window owner, Exception ex, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, ex, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, 0, DateTime.Now);
        }

        public static DialogResult Show(IWin32Window owner, Exception ex, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
            MessageBoxOptions options, DateTime created)
        {
            Image picture;
            lock (s_Pictures)
            {
                if (!s_Pictures.TryGetValue(EPictureType.Top, out picture))
                    s_Pictures.TryGetValue(EPictureType.Banner, out picture);
            }

            Control control = owner as Control;
            if (control != null && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new Func<DialogResult>(() =>
                    Show(owner, ex, text, caption, buttons, icon, defaultButton, options, created)));
            }

            using (ErrorMessageForm form = new ErrorMessageForm(picture, ex, text, caption, buttons, icon,
                defaultButton, options, created))
            {
                return owner != null ? form.ShowDialog(owner) : form.ShowDialog();
            }
        }
    }
}
