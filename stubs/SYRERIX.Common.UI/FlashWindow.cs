// Stand-in for SYRERIX.Common.UI.FlashWindow (SYRERIX framework, not in the tree): draws attention to
// a window. Uses user32 on Windows; elsewhere the window is only activated.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    public static class FlashWindow
    {
        [DllImport("user32.dll", EntryPoint = "FlashWindow")]
        private static extern bool NativeFlashWindow(IntPtr hWnd, bool invert);

        public static void Flash(Form form)
        {
            Helpers.CheckNull(form, "form");
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                NativeFlashWindow(form.Handle, true);
            else if (form.Visible)
                form.Activate();
        }
    }
}
