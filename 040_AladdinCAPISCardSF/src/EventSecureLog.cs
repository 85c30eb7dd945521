/*
 * Holds one secure journal record parsed from the text-format log: time, host and user names, two
 * event data words and an event type. Equality also compares Offset and Size, so the same event
 * read at a different byte position is not equal.
 */
using System;

namespace Aladdin.CAPI.SCard.SF
{
    public class EventSecureLog : EventBase, IEquatable<EventSecureLog>
    {
        public UInt32 Time { get; set; }
        public String HostName { get; set; }
        public String UserName { get; set; }
        public UInt32 EventData { get; set; }
        public UInt32 EventAdditionData { get; set; }
        public SecureLogEventTypeEnum EventType { get; set; }
		
		public bool Equals(EventSecureLog other)
		{   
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
