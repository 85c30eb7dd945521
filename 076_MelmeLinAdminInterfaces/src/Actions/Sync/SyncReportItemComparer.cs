/*
 * Treats report items as equal when their ProfileId matches. Two items for profile 5 with
 * different messages count as one, and both arguments must be non-null.
 */
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    public class SyncReportItemComparer : IEqualityComparer<SyncReportItem>
    {
        public bool Equals(SyncReportItem x, SyncReportItem y)
        {
            return x.ProfileId == y.ProfileId;
        }

        public int GetHashCode(SyncReportItem obj)
        {
            return obj.ProfileId.GetHashCode();
        }
    }
}
