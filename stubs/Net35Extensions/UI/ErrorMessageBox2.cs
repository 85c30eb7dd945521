// Stand-in for SYRERIX.Common.Net35Extensions.UI.ErrorMessageBox2 (SYRERIX framework, not in the
// tree): the error box of SYRERIX.Common.UI that also shows the text of a server fault detail.
using System;
using System.ServiceModel;
using System.Windows.Forms;
using SYRERIX.Common.UI;

namespace SYRERIX.Common.Net35Extensions.UI
{
    public static class ErrorMessageBox2
    {
        public static DialogResult Show(Exception ex, string text)
        {
            return Show(null, ex, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Show(Exception ex, string text, string caption)
        {
            return Show(null, ex, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Show(Exception ex, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            return Show(null, ex, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, Exception ex, string text, string caption)
        {
            return Show(owner, ex, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Show(IWin32Window owner, Exception ex, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            FaultException<ServiceExceptionDetail> fault = ex as FaultException<ServiceExceptionDetail>;
            if (fault != null && fault.Detail != null && !string.IsNullOrEmpty(fault.Detail.Message))
            {
                string detail = ExceptionHelper.TerminateMessage(fault.Detail.Message);
                text = string.IsNullOrEmpty(text) ? detail : ExceptionHelper.TerminateMessage(text) + " " + detail;
            }
            return ErrorMessageBox.Show(owner, ex, text, caption, buttons, icon);
        }
    }
}
