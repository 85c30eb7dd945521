// Written for this build: the result class that 064 (IAccountManager, IAccountStorage.UpdateUserAccounts)
// names and no file holds; no caller reads a member of it.
namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserAccountsUpdateResult
    {
    }
}
