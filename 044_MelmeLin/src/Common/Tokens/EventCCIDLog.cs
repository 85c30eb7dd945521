/*
 * A journal event that adds a record id, USB device address, environment time, activity time and
 * label to EventBase.
 */
using System;
using System.Linq;

namespace MelmeLin.Common.Tokens
{
    [Serializable()]
    public class EventCCIDLog : EventBase, IEquatable<EventCCIDLog>
    {
        public uint Id { get; set; }
        public uint UsbDeviceAddress { get; set; }
        public DateTime EnvironmentTime { get; set; }
        public TimeSpan DeviceActivityTime { get; set; }
        public byte[] Label { get; set; }

        #region IEquatable<EventCCIDLog> Members

        /// <summary>
        /// Calls the EventBase comparison first, then compares the new fields, with Label matched
        /// byte by byte.
        /// </summary>
        public bool Equals(EventCCIDLog other)
        {
            return base.Equals(other) &&
                    Id == other.Id &&
                    UsbDeviceAddress == other.UsbDeviceAddress &&
                    EnvironmentTime == other.EnvironmentTime &&
                    DeviceActivityTime == other.DeviceActivityTime &&
                    Label.SequenceEqual(other.Label);
        }

        #endregion
    }
}
