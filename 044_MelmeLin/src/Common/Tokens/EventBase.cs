/*
 * Defines the journal event type and category codes and the serializable base class of the journal
 * events. The base holds position, environment identifier, type and category, with member-wise
 * equality.
 */
using System;
using System.Linq;

namespace MelmeLin.Common.Tokens
{
    #region Перечисления

    public enum EventTypeEnum
    {
        NONE = 0,
        LMA = 1,
        LMO = 2,
        LMS = 3,
        LIU = 4,
        LUU = 5,
        LIA = 6,
        LUA = 7,
        CLJ = 8,
        RDJ = 9,
        DKM = 10,
        AKM = 11,
        CPN = 12,
        CLI = 13,
        AUU = 14,
        LUM = 15,
        UPN = 16,
        ERS = 17,
        ITC = 18,
        CRJ = 19,
        TC = 20,
        UA = 21,
        UC = 22,
        UOC = 23,
        UAKG = 24,
        CLF = 25,
        APDU = 26,
    }

    public enum EventCategoryEnum
    {
        Critical = 0,
        Warning = 1,
        Info = 2,
    }

    #endregion
    [Serializable()]
    public abstract class EventBase : IEquatable<EventBase>
    {
        public uint Position { get; set; }
        public byte[] EnvironmentId { get; set; }
        public EventTypeEnum EventType { get; set; }
        public EventCategoryEnum EventCategory { get; set; }

        #region IEquatable Members

        /// <summary>
        /// EnvironmentId is compared element by element, so equal contents in different arrays
        /// match. A null array on either side, or a null other, throws instead of returning false.
        /// </summary>
        public bool Equals(EventBase other)
        {
            return Position == other.Position &&
                   EnvironmentId.SequenceEqual(other.EnvironmentId) &&
                   EventType == other.EventType &&
                   EventCategory == other.EventCategory;
        }

        #endregion
    }
}
