using System.Windows.Forms;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace MelmeLin.Common.UI.Wizards
{
    /// <summary>
    /// Shows one wizard page as a dialog: the page runs in a WizardStub with the given handler and
    /// context, as it would inside its wizard (called by the client's enroll, 067).
    /// </summary>
    public static class WizardPageHost
    {
        public static DialogResult ShowCustomPageDialog<TPage>(IWin32Window owner, IWizardHandler handler, TokenWizardContext context, string title)
            where TPage : CustomPage, new()
        {
            using (var host = new WizardStub(handler, context))
            {
                host.Text = title;
                host.AddPage(new TPage());
                return host.ShowDialog(owner);
            }
        }
    }
}
