/*
 * A custom page that writes its state into the context during an unattended run.
 */
namespace MelmeLin.Common.UI.Wizards
{
    public interface IUnattendedCustomPage
    {
        void UpdateContext();
    }
}
