/*
 * Models one logged event about a crypto object, together with the filter used to search such
 * events. A CryptoObjectEventLog stores the message kind as MessageId and up to four text
 * arguments. Message builds the event text by using the localized text for MessageType as a format
 * string, with Arg1 to Arg4 filling {0} to {3}. MessageType, CryptoObjectType and Args are
 * non-serialized typed views over the stored ints and strings. CryptoObjectEventLogSearchParam
 * adds event criteria to its inherited date range filter and defines value equality and a matching
 * hash over them.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Localization;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.Events
{
    /// <summary>
    /// Unlike the crypto device entities, this record does not implement IAuditableEntity. Of its
    /// three sort columns, only the date can be sorted.
    /// </summary>
    public class CryptoObjectEventLog
        : IWrapping<CryptoObjectEventLog>
    {
        #region IWrapping members

        protected bool m_Wrapped = false;

        #endregion
  
        public int Id { get; set; }
       
        public DateTime EventDate { get; set; }
       
        public int EventTypeId { get; set; }
       
        public int UserId { get; set; }
      
        public string UserName { get; set; }
      
        public int MessageId { get; set; }
       
        public string EventData { get; set; }

        /// <summary>
        ///    Идентификатор объекта криптографии
        /// </summary>
        public int CryptoObjectId { get; set; }

        /// <summary>
        ///    Идентификатор типа объекта криптографии
        /// </summary>
        public int CryptoObjectTypeId { get; set; }

        /// <summary>
        ///     Идентификатор контекста
        /// </summary>
        public Guid? ContextId { get; set; } 

        #region Args

        public string Arg1 { get; set; }

        public string Arg2 { get; set; }

        public string Arg3 { get; set; }

        public string Arg4 { get; set; }

        #endregion

        #region IWrapping members

        /// <summary>
        ///     Возвращает экземпляр датаконтракта
        /// </summary>
        public CryptoObjectEventLog Wrap()
        {
            if (m_Wrapped)
                return this;

            return new CryptoObjectEventLog
            {
                m_Wrapped = true,
                Id = Id,
                ContextId = ContextId,
                CryptoObjectId = CryptoObjectId,
                CryptoObjectTypeId = CryptoObjectTypeId,
                EventData = EventData,
                EventDate = EventDate,
                EventTypeId = EventTypeId,
                MessageId = MessageId,
                UserId = UserId,
                UserName = UserName,
                Arg1 = Arg1,
                Arg2 = Arg2,
                Arg3 = Arg3,
                Arg4 = Arg4
            };
        }

        #endregion

        /// <summary>
        ///     Аргументы
        /// </summary>
        [IgnoreDataMember]
        public string[] Args
        {
            get
            {
                // Builds a new four-element array on each read, nulls included, so editing the
                // returned array does not change the record; assign Args to change it.
                return new[] { Arg1, Arg2, Arg3, Arg4 };
            }
            set
            {
                // A null array clears all four arguments instead of throwing.
                if (value == null)
                {
                    Arg4 = Arg3 = Arg2 = Arg1 = null;
                    return;
                }

                // Missing positions become null and anything past the fourth element is dropped.
                // For example, { "a", "b" } sets Arg1 to "a" and Arg2 to "b" and leaves Arg3 and
                // Arg4 null, while a six-element array keeps only its first four items.
                Arg1 = value.Length > 0 ? value[0] : null;
                Arg2 = value.Length > 1 ? value[1] : null;
                Arg3 = value.Length > 2 ? value[2] : null;
                Arg4 = value.Length > 3 ? value[3] : null;
            }
        }

        /// <summary>
        ///     Тип сообщения
        /// </summary>
        [IgnoreDataMember]
        public CryptoObjectEventMessageType MessageType
        {
            get
            {
                // Cast without validation, so a MessageId with no named member yields a bare
                // numeric value, which Message then passes to LocalizedEnumConverter.
                return (CryptoObjectEventMessageType)MessageId;
            }
            set
            {
                MessageId = (int)value;
            }
        }

        /// <summary>
        ///     Текст сообщения
        /// </summary>
        [IgnoreDataMember]
        public string Message
        {
            get
            {
                // The string[] is passed as the params object[] itself, so each element becomes
                // one format argument. Null arguments print as empty text, and a placeholder
                // beyond {3} makes string.Format throw FormatException. For example, the template
                // "{0} - {1}" with Arg1 "A" and Arg2 null gives "A - ".
                return string.Format(LocalizedEnumConverter.ConvertToString(MessageType), Args);
            }
        }

        #region CryptoObjectType

        /// <summary>
        ///     Тип объекта криптографии
        /// </summary>
        [IgnoreDataMember]
        public CryptoObjectType CryptoObjectType
        {
            get
            {
                // Cast without validation, like MessageType; the setter below stores the enum's
                // integer value back into CryptoObjectTypeId.
                return (CryptoObjectType)CryptoObjectTypeId;
            }
            set
            {
                CryptoObjectTypeId = (int)value;
            }
        }

        #endregion

        #region SortParameters

        private static readonly object _staticLock = new object();

        private static SortPropertyInfo[] _sortParameters = null;

        /// <summary>
        ///     Параметры сортировки
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    // Listed in the order UserName, EventDate, Message, but VisibleIndex places
                    // the date first, the event second and the user third. EventDate is the
                    // default sort, and Asc = false marks it as descending.
                    if (_sortParameters == null)
                        _sortParameters = new[] { 
                            new SortPropertyInfo(
                                "UserName",
                                "UserName",
                                "Пользователь"
                            ){
                                // UserName and Message are the entries marked AllowSort = false;
                                // Message exists only as a computed property.
                                VisibleIndex = 3,
                                AllowSort = false
                            },
                            new SortPropertyInfo(
                                "EventDate",
                                "EventDate",
                                "Дата"
                            ){
                                VisibleIndex = 1,                                
                                DefaultSort = true,
                                Asc = false
                            },
                            new SortPropertyInfo(
                                "Message",
                                "Message",
                                "Событие"
                            ){
                                VisibleIndex = 2,
                                AllowSort = false
                            }                      
                        };
                }
                return _sortParameters;
            }
        }

        #endregion
    }

    /// <summary>
    ///     Условия поиска событий
    /// </summary>
    [DataContract]
    public class CryptoObjectEventLogSearchParam
        : DateRangeFilterSearchParam
    {
        /// <summary>
        /// EventType and MessageType would be null anyway. AdminUserName starts as an empty string
        /// rather than null, which affects Equals and GetHashCode: a fresh filter does not equal
        /// one whose AdminUserName was set to null, because String.Equals("", null) is false and
        /// the hash mixes in the empty string's hash instead of 0.
        /// </summary>
        public CryptoObjectEventLogSearchParam()
        {
            EventType = null;
            MessageType = null;
            AdminUserName = String.Empty;
        }

        /// <summary>
        ///     Тип события
        /// </summary>
        [DataMember]
        public EventType? EventType { get; set; }

        /// <summary>
        ///     Фильтр по типу события
        /// </summary>
        [DataMember]
        public CryptoObjectEventMessageType? MessageType { get; set; }

        /// <summary>
        ///     Типы
        /// </summary>
        [DataMember]
        public CryptoObjectType? CryptoObjectType { get; set; }

        /// <summary>
        ///     Идентификатор объекта
        /// </summary>
        [DataMember]
        public int? CryptoObjectId { get; set; }

        /// <summary>
        ///     Имя администратора
        /// </summary>
        [DataMember]
        public string AdminUserName { get; set; }
        
        /// <summary>
        ///     Идентификатор контекста
        /// </summary>
        [DataMember]
        public Guid? ContextId { get; set; }

        /// <summary>
        ///     Локализация
        /// </summary>
        [DataMember]
        public string Culture { get; set; }

        /// <summary>
        /// Compares the event criteria field by field, nullable ones by value (two nulls match),
        /// then defers to the base filter's Equals for the inherited criteria.
        /// </summary>
        protected bool Equals(CryptoObjectEventLogSearchParam other)
        {
            return
                String.Equals(AdminUserName, other.AdminUserName) &&
                EventType == other.EventType &&
                MessageType == other.MessageType &&
                CryptoObjectType == other.CryptoObjectType &&
                CryptoObjectId == other.CryptoObjectId &&
                ContextId == other.ContextId &&
                base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a derived class never equals one of
            // this class, even when all fields match.
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoObjectEventLogSearchParam)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the repeated multiplication by 397 wrap around instead of throwing
            // when the project is built with overflow checking.
            unchecked
            {
                var result = DateFrom.GetHashCode();
                // Each step multiplies the running value by 397 and XORs in the next field's hash,
                // so field order matters: a running value of 1 and a next hash of 2 give 397 ^ 2 =
                // 399. An absent nullable value contributes 0.
                result = (result * 397) ^ DateTo.GetHashCode();
                result = (result * 397) ^ (EventType.HasValue ? EventType.Value.GetHashCode() : 0);
                result = (result * 397) ^ (MessageType.HasValue ? MessageType.Value.GetHashCode() : 0);
                result = (result * 397) ^ (CryptoObjectType.HasValue ? CryptoObjectType.Value.GetHashCode() : 0);
                result = (result * 397) ^ (CryptoObjectId.HasValue ? CryptoObjectId.Value.GetHashCode() : 0);
                result = (result * 397) ^ (AdminUserName != null ? AdminUserName.GetHashCode() : 0);
                result = (result * 397) ^ (ContextId.HasValue ? ContextId.GetHashCode() : 0);
                return result;
            }
        }
    }
}
