/*
 * Imports user32 SendMessage with an ANSI string lParam, which the control uses to set cue-banner
 * hint text.
 */
using System;
using System.Runtime.InteropServices;

namespace MelmeLin.Client.UI.Extensibility
{
    public partial class PasswordCredentialsControl
    {
        [DllImport("user32")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPStr)] string lParam);
    }
}
