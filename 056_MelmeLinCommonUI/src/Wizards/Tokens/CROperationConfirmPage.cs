using MelmeLin.Common.Tokens;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Confirmation page of the challenge-response wizard. The wizard's own pages do the unlock: in
    /// the by-phone mode the online response page is passed over.
    /// </summary>
    public class CROperationConfirmPage : OperationConfirmPage
    {
        public override void OnNext(ref int NextIndex)
        {
            if (WizardContext.CRParams.ConnectionMode == CRConnectionMode.ByPhone)
                ++NextIndex;
        }
    }
}
