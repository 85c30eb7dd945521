/*
 * Wraps a raw window handle in an IWin32Window, so a handle can be passed wherever WinForms APIs
 * take an owner window.
 */
using System;
using System.Windows.Forms;

namespace MelmeLin.Common.UI.FolderSelectDialog
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        #endregion
    }
}
