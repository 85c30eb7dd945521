/*
 * Base for journal events: a record's location in the log, its size and an environment id; two
 * events are equal when their environment id bytes match in order.
 */
using System;
using System.Linq;

namespace Aladdin.CAPI.SCard.SF
{
    public abstract class EventBase : IEquatable<EventBase>
    {
        public UInt32 Offset { get; set; }
        public UInt32 Size { get; set; }
        public Byte[] EnvironmentId { get; set; }

        public bool Equals(EventBase other)
        {
            return EnvironmentId.SequenceEqual( other.EnvironmentId);
        }
    }
}
