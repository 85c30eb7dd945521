/*
 * Adds status, journal initialization time and removed-record count to the CCID event.
 */
using System;

namespace MelmeLin.Common.Tokens
{
    [Serializable()]
    public class EventNsdLog : EventCCIDLog, IEquatable<EventNsdLog>
    {
        public uint Status { get; set; }
        public DateTime JournalInitTime { get; set; }
        public uint RemoveRecordCount { get; set; }

        #region IEquatable<EventNsdLog> Members

        /// <summary>
        /// base.Equals resolves to EventCCIDLog.Equals, so all inherited fields are compared before
        /// the three new ones.
        /// </summary>
        public bool Equals(EventNsdLog other)
        {
            return base.Equals(other) &&
                    Status == other.Status &&
                    JournalInitTime == other.JournalInitTime &&
                    RemoveRecordCount == other.RemoveRecordCount;
        }

        #endregion
    }
}
