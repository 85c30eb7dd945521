namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Confirmation page of the revoke wizard; Next hands the revoke, with the reason the user gave,
    /// to the wizard's handler.
    /// </summary>
    public class RevokeTokenConfirmPage : OperationConfirmPage
    {
    }
}
