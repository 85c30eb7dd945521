/*
 * Holds one secure journal record decoded from the fixed-size binary format, carrying the record's
 * logical Position alongside time, host, user, event data and type.
 */
using System;

namespace Aladdin.CAPI.SCard.SF
{
    public class EventSecureLog_3_5_3 : EventBase, IEquatable<EventSecureLog_3_5_3>
    {
        public Int16 Position { get; set; }
        public UInt32 Time { get; set; }
        public String HostName { get; set; }
        public String UserName { get; set; }
        public UInt32 EventData { get; set; }
        public UInt32 EventAdditionData { get; set; }
        public SecureLogEventTypeEnum EventType { get; set; }

        public bool Equals(EventSecureLog_3_5_3 other)
        {
            // Equality needs a matching environment id, the listed value fields and the same
            // Offset and Size, so records are compared by content and by location in the log.
            return base.Equals(other) &&
                Time == other.Time &&
                HostName == other.HostName &&
                UserName == other.UserName &&
                EventData == other.EventData &&
                EventAdditionData == other.EventAdditionData &&
                EventType == other.EventType &&
                Offset == other.Offset &&
                Size == other.Size;
        }
    }
}
