using System;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Progress page of the enroll and change wizards: the enroll manager carries out the commands
    /// of the server's enroll action on the token; a failure is kept in the context for the finish
    /// page.
    /// </summary>
    public class EnrollTokenProgressPage : ProgressPage
    {
        protected override void DoAction()
        {
            var clientEnrollManager = new ClientEnrollManager(WizardHandler, WizardContext, true, Wizard);
            clientEnrollManager.ShowCurrentState += state => Helpers.InvokeAsync(this, () => ShowCurrentState(state));
            if (!clientEnrollManager.ProcessEnroll() && WizardContext.Exception == null)
                WizardContext.Exception = clientEnrollManager.LastException;
        }
    }
}
