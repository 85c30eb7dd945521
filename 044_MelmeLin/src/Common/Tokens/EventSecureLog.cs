/*
 * A journal event that adds time, host name and user name to EventBase.
 */
using System;

namespace MelmeLin.Common.Tokens
{
    [Serializable()]
    public class EventSecureLog : EventBase, IEquatable<EventSecureLog>
    {
        public DateTime Time { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }

        #region IEquatable<EventSecureLog> Members

        public bool Equals(EventSecureLog other)
        {
            // Strings compare by value, and two null names count as equal.
            return base.Equals(other) && Time==other.Time && HostName==other.HostName &&  UserName == other.UserName;
        }

        #endregion
    }
}
