/*
 * Keeps the latest profile array, replaced whole on update and returned on read, with both under a
 * lock on this instance.
 */
namespace MelmeLin.Client.Components
{
    internal class ProfileStore : Interfaces.IProfileStore
    {
        Admin.Interfaces.Entities.Profile[] _profiles;

        public Admin.Interfaces.Entities.Profile[] GetProfiles()
        {
            lock (this)
            {
                // Before any update, or after a null one, callers get an empty array rather than
                // null.
                return _profiles ?? new Admin.Interfaces.Entities.Profile[0];
            }
        }

        public void UpdateProfiles(Admin.Interfaces.Entities.Profile[] profiles)
        {
            lock (this)
            {
                _profiles = profiles;
            }
        }
    }
}
