/*
 * Extension point that runs extra enrollment work through an IClientEnrollManager.
 */
namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public interface IEnrollWizardExtension
    {
        void ExecuteEnrollExtension(IClientEnrollManager clientEnrollManager);

    }
}
