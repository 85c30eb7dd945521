/*
 * Gives derived token auditors a shared lock object for their collections.
 */
namespace MelmeLin.Client.UI.Extensibility.TokenInventory.Auditors
{
    public abstract class BaseTokenAuditor
    {
        protected readonly object TokensSyncRoot = new object();
    }
}
