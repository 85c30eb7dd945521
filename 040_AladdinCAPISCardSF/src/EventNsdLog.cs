/*
 * Holds one NSD journal record after conversion from its native form: position and index, USB
 * address, several time counters, status, deleted-record count and a label.
 */
using System;
using System.Linq;

namespace Aladdin.CAPI.SCard.SF
{
    public class EventNsdLog : EventBase, IEquatable<EventNsdLog>
    {
        public UInt32 Position { get; set; }
        public UInt32 Index { get; set; }
        public UInt32 UsbAddress { get; set; }
        public UInt32 EnvironmentTime { get; set; }
        public UInt32 DeviceActivityTime { get; set; }
        public UInt32 JournalInitTime { get; set; }
        public UInt32 Status { get; set; }
        public UInt32 RemoveRecordCnt { get; set; }
        public Byte[] EventLabel { get; set; }

        public bool Equals(EventNsdLog other)
        {
            // The base comparison checks the environment id first, so the field comparisons run
            // only when those bytes match; the label is compared byte by byte.
            return base.Equals(other) && 
                Position == other.Position && 
                Index == other.Index && 
                UsbAddress == other.UsbAddress && 
                EnvironmentTime == other.EnvironmentTime && 
                DeviceActivityTime == other.DeviceActivityTime && 
                JournalInitTime == other.JournalInitTime && 
                Status == other.Status &&
                RemoveRecordCnt == other.RemoveRecordCnt &&
                EventLabel.SequenceEqual( other.EventLabel);
        }
    }
}
