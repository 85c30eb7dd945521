// Written for this build: the data class that 064 (ISyncManager) and 068 (CaProfile, stored as XML in
// the profile value "WatchUserProperties") name and no file holds; they use no member of it.
namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserAccountChangedProperties
    {
    }
}
