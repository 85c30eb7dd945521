// Stand-in for the Control.InvokeAsync extension of SYRERIX.Common.UI (SYRERIX framework, not in the tree).
using System;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    public static class ControlExtensions
    {
        /// <summary>Runs the action on the control's thread without waiting, or here when the control has no window yet.</summary>
        public static void InvokeAsync(this Control control, Action action)
        {
            if (control.IsHandleCreated && !control.IsDisposed)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
