/*
 * Supplies two fixed synchronization timeouts: 120 for each check and 600 in total.
 */
using MelmeLin.Admin.Interfaces.Actions;

namespace Aladdin.EMS.TokenExtension.Wizards
{
    public class SyncTokenDefaultConfig : ISyncTokenConfig
    {
        #region ISyncTokenConfig Members

        public int CheckSyncTimeout { get { return 120; } }
        public int TotalSyncTimeout { get { return 600; } }
        #endregion
    }
}
