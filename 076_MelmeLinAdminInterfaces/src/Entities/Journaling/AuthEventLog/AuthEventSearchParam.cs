/*
 * Search filter for authentication log entries that adds event type, message type, culture and
 * search column to the base date range filter. Equality and hashing use these four values only.
 */
namespace MelmeLin.Admin.Interfaces.Entities.Journaling.AuthEventLog
{
    using System.Runtime.Serialization;
    using MelmeLin.Common.SmartList;

    /// <summary>
    /// Параметры поиска для записей журнала аутентификации
    /// </summary>
    [DataContract]
    public class AuthEventSearchParam : DateRangeFilterSearchParam
    {
        /// <summary>
        /// Both nullable filters start out null.
        /// </summary>
        public AuthEventSearchParam()
            : base()
        {
            EventType = null;
            MessageType = null;
        }

        /// <summary>
        /// Only the four properties declared in this class are compared; no state of
        /// DateRangeFilterSearchParam takes part.
        /// </summary>
        protected bool Equals(AuthEventSearchParam other)
        {
            return EventType == other.EventType && MessageType == other.MessageType && string.Equals(Culture, other.Culture) && string.Equals(SearchColumn, other.SearchColumn);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // an instance of this class.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((AuthEventSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // GetHashCode on an empty nullable returns 0, so unset EventType or MessageType
                // hash without throwing; values are folded with a multiplier of 397 and XOR, and
                // unchecked lets overflow wrap.
                var hashCode = EventType.GetHashCode();
                hashCode = (hashCode * 397) ^ MessageType.GetHashCode();
                hashCode = (hashCode * 397) ^ (Culture != null ? Culture.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SearchColumn != null ? SearchColumn.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Тип события журнала аутентификации
        /// </summary>
        [DataMember]
        public EventType? EventType { get; set; }
        
        /// <summary>
        /// Код произошедшего аутентификационного события
        /// </summary>
        [DataMember]
        public AuthEventMessageType? MessageType { get; set; }
       
        /// <summary>
        /// Код культуры (язык на котором выводить журналы)
        /// </summary>
        [DataMember]
        public string Culture { get; set; }
        /// <summary>
        /// Название столбца криптопровайдера к которому применяются фильтры
        /// </summary>
        [DataMember]
        public string SearchColumn { get; set; }
    }
}
