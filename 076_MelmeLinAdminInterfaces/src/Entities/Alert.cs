/*
 * Represents an automated system alert that repeats over time. It records the first and last
 * occurrence dates, an occurrence counter, the affected object type and id, and up to four message
 * arguments. Those arguments are rendered into a message lazily and cached, through
 * Object2EnumMapper with AlertMessageType as the fallback enum. The alert also keeps, per
 * notification rule, the date a notification was last sent, encoded in the LastNotificationInfo
 * string. GetLastNotificationInfos parses that string into a fresh list, and
 * SetLastNotificationInfo updates or appends one entry and rewrites the whole string.
 * ConvertStringToArgsArray splits long text into argument chunks of MaxArgSize characters, and
 * Wrap produces a detached copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using EventType = MelmeLin.Admin.Interfaces.EventType;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Представляет авторматизированные события системы.
    /// </summary>
    public class Alert : IWrapping<Alert>, ISyslogEntry, INotificationEvent
    {
        /// <summary>
        /// Chunk length used by ConvertStringToArgsArray for every slot except the last.
        /// </summary>
        public const int MaxArgSize = 200;

        /// <summary>
        /// Column descriptors for the alert list. LastEventDate is the default sort, in descending
        /// order. IsNew has VisibleIndex -1, while the other columns use 1 to 9 with no 5. The
        /// ObjectType column is bound to ObjectTypeId with the AlertObjectType type.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters =
        {
            new SortPropertyInfo("FirstEventDate", Messages.I_EAP_COMMON_FIRST_EVENT_TIME) {VisibleIndex = 1},
            new SortPropertyInfo("LastEventDate", Messages.I_EAP_COMMON_LAST_EVENT_TIME)
            {
                DefaultSort = true, VisibleIndex = 2, Asc = false
            },
            new SortPropertyInfo("EventCounter", Messages.I_EAP_COMMON_EVENT_COUNTER)
            {
                VisibleIndex = 3, AllowSort = false
            },
            new SortPropertyInfo("ObjectType", "ObjectTypeId", Messages.I_EAP_COMMON_OBJECT_TYPE,
                typeof (AlertObjectType))
            {VisibleIndex = 4, AllowSort = false},
            new SortPropertyInfo("IsNew", Messages.I_EAP_COMMON_STATE) {VisibleIndex = -1, AllowSort = false},
            new SortPropertyInfo("Message", Localization.Messages.I_EAP_COMMON_DESCRIPTION)
            {
                VisibleIndex = 6, AllowSort = false
            },
            new SortPropertyInfo("AppName", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_APPLICATION)
            {
                VisibleIndex = 7, AllowSort = false
            },
            new SortPropertyInfo("EventCategoryCode", "EventCategoryCode", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CATEGORY,
                typeof (Dictionary<string, string>))
            {
                VisibleIndex = 8, AllowSort = false
            },
            new SortPropertyInfo("Hostname", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_HOST_NAME)
            {
                VisibleIndex = 9, AllowSort = false
            }
        };

        /// <summary>
        /// Cache for ApplicationName. It is filled from Application on first read or set directly.
        /// </summary>
        private string _applicationName;
        /// <summary>
        /// Cache for EventCategoryName. It is filled from EventCategory on first read or set
        /// directly.
        /// </summary>
        private string _eventCategoryName;
        private string _message;
        private string _messageTagged;
        /// <summary>
        /// True only on copies made by Wrap, so calling Wrap on such a copy returns it unchanged.
        /// </summary>
        protected bool m_Wrapped;

        public int Id { get; set; }
        public int TypeId { get; set; }
        public int ObjectTypeId { get; set; }
        public int ObjectId { get; set; }
        public bool IsNew { get; set; }
        public int MessageId { get; set; }
        public string Arg1 { get; set; }
        public string Arg2 { get; set; }
        public string Arg3 { get; set; }
        public string Arg4 { get; set; }
        public string Exception { get; set; }
        public DateTime FirstEventDate { get; set; }
        public DateTime LastEventDate { get; set; }
        public int EventCounter { get; set; }
        public Guid? ApplicationId { get; set; }
        public string EventCategoryCode { get; set; }
        public string Hostname { get; set; }

        /// <summary>
        /// Encoded notification info.
        /// </summary>
        /// <seealso cref="AlertNotificationInfo"/>
        /// <seealso cref="Alert.SetLastNotificationInfo"/>
        /// <seealso cref="Alert.GetLastNotificationInfo"/>
        public string LastNotificationInfo { get; set; }

        public virtual Application Application { get; set; }

        public virtual EventCategory EventCategory { get; set; }

        #region ISyslogEntry Members

        public string[] Args
        {
            // Returns a new array on each read, so changing it does not change Arg1 to Arg4.
            get { return new[] {Arg1, Arg2, Arg3, Arg4}; }
            // A null value clears all four arguments, missing slots become null, and elements
            // after the fourth are ignored. The cached message is not reset.
            set
            {
                if (value == null)
                {
                    Arg1 = Arg2 = Arg3 = Arg4 = null;
                    return;
                }
                Arg1 = value.Length > 0 ? value[0] : null;
                Arg2 = value.Length > 1 ? value[1] : null;
                Arg3 = value.Length > 2 ? value[2] : null;
                Arg4 = value.Length > 3 ? value[3] : null;
            }
        }

        public string Message
        {
            get
            {
                if (_message == null)
                {
                    // Computed once from MessageTagged and then reused until the instance is
                    // discarded.
                    _message = ObjectLink.ParseToPlainText(MessageTagged);
                }
                return _message;
            }
        }

        public DateTime EventDate
        {
            // An alert reports its most recent occurrence as its event date.
            get { return LastEventDate; }
        }


        public string UserName
        {
            // Alerts carry no user, so this is always empty.
            get { return ""; }
        }

        public string MessageTagged
        {
            get
            {
                if (_messageTagged == null)
                {
                    // Combines the runtime type and the category code, letting each category map
                    // MessageId to its own enum type.
                    var key = new EnumMapKey(GetType(), EventCategoryCode);
                    var messageType = Enum.ToObject(
                        Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(key) ?? typeof (AlertMessageType),
                        MessageId) as Enum;
                    // The string[] Args becomes the params array, so {0} to {3} take Arg1 to Arg4.
                    _messageTagged = Format(messageType, Args);
                }

                return _messageTagged;
            }
        }

        #endregion

        /// <summary>
        /// Форматирует информацию о событии.
        /// </summary>
        /// <param name="messageType">Тип сообщения.</param>
        /// <param name="args">Аргументы сообщения.</param>
        /// <returns>Отформатированная строка.</returns>
        public static string Format(Enum messageType, params object[] args)
        {
            // An empty or missing localized format gives an empty string. If String.Format throws,
            // the method returns the localized AlertMessageType.Unknown text formatted with no
            // arguments.
            string format = LocalizedEnumConverter.ConvertToString(messageType);

            if (String.IsNullOrEmpty(format))
            {
                return String.Empty;
            }

            try
            {
                return String.Format(format, args);
            }
            catch
            {
                return Format(AlertMessageType.Unknown);
            }
        }

        /// <summary>
        /// Converts a string to a fixed length arguments array.
        /// </summary>
        /// <param name="message">Message for conversion to string array.</param>
        /// <param name="size">Expected size of resulting array.</param>
        /// <returns>Array of message parts with specified fixed size.</returns>
        public static string[] ConvertStringToArgsArray(string message, int size)
        {
            // Every slot before the last gets up to MaxArgSize characters, and the last slot takes
            // all the rest with no limit. For length 450 and size 4, the slots are 0-199, 200-399,
            // 400-449 and null. For length 900 and size 4, the last slot holds 300 characters. A
            // null or empty message gives an array of nulls. With a non-empty message, size must
            // be at least 1, because the last slot is indexed as size - 1.
            var args = new string[size];
            if (string.IsNullOrEmpty(message))
                return args;
            for (int i = 0; i < size - 1; i++)
            {
                if (i*MaxArgSize < message.Length)
                    args[i] = message.Substring(i*MaxArgSize,
                        Math.Min(MaxArgSize, message.Length - i*MaxArgSize));
            }
            if ((size - 1)*MaxArgSize < message.Length)
                args[size - 1] = message.Substring((size - 1)*MaxArgSize);
            return args;
        }

        #region IObjectWrapping Members

        [DataMember]
        public string ApplicationName
        {
            // Filled from Application.FullName only when Application is loaded and nothing is
            // cached yet. Wrap does not copy the cache, so a wrapped copy recomputes it from its
            // wrapped Application.
            get
            {
                if (Application != null && _applicationName == null) _applicationName = Application.FullName;
                return _applicationName;
            }
            set { _applicationName = value; }
        }

        [DataMember]
        public string EventCategoryName
        {
            // Same pattern as ApplicationName, using EventCategory.Name. Wrap does not copy this
            // cache either.
            get
            {
                if (EventCategory != null && _eventCategoryName == null) _eventCategoryName = EventCategory.Name;
                return _eventCategoryName;
            }
            set { _eventCategoryName = value; }
        }

        #endregion

        /// <seealso cref="ObjectTypeId"/>
        [IgnoreDataMember]
        public AlertObjectType ObjectType
        {
            // Cast with no range check: an ObjectTypeId with no named AlertObjectType member
            // passes through as its number. IgnoreDataMember leaves ObjectTypeId as the serialized
            // form.
            get { return (AlertObjectType) ObjectTypeId; }
            set { ObjectTypeId = (int) value; }
        }

        #region IWrapping<Alert> Members

        /// <summary>
        /// Copies the scalar fields, the cached message strings and LastNotificationInfo into a new
        /// wrapped instance, and wraps the navigation objects. The name caches are left for the
        /// copy to rebuild.
        /// </summary>
        public Alert Wrap()
        {
            if (m_Wrapped) return this;
            var result = new Alert
            {
                m_Wrapped = true,
                Id = Id,
                TypeId = TypeId,
                ObjectTypeId = ObjectTypeId,
                ObjectId = ObjectId,
                IsNew = IsNew,
                MessageId = MessageId,
                Arg1 = Arg1,
                Arg2 = Arg2,
                Arg3 = Arg3,
                Arg4 = Arg4,
                Exception = Exception,
                FirstEventDate = FirstEventDate,
                LastEventDate = LastEventDate,
                EventCounter = EventCounter,
                ApplicationId = ApplicationId,
                EventCategoryCode = EventCategoryCode,
                Hostname = Hostname,
                _message = _message,
                _messageTagged = _messageTagged,
                LastNotificationInfo = LastNotificationInfo
            };

            if (Application != null) result.Application = Application.Wrap();
            if (EventCategory != null) result.EventCategory = EventCategory.Wrap();

            return result;
        }

        #endregion

        #region INoticationEvent Members

        public int EventMessageId
        {
            get { return MessageId; }
        }

        public EventMessageType EventMessageType
        {
            get { return EventMessageType.Alert; }
        }

        /// <summary>
        /// Gets <see cref="MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications.EventType.Error"/>
        /// </summary>
        public int EventTypeId
        {
            // Derived, not stored: Error when Exception holds text, otherwise Warning.
            get { return string.IsNullOrEmpty(Exception) ? (int) EventType.Warning : (int) EventType.Error; }
        }

        #endregion

        /// <summary>
        /// Extracts last notification info for the specified rule.
        /// </summary>
        /// <param name="ruleId"><see cref="NotificationNode.Id"/></param>
        /// <returns>Last notification info found or null.</returns>
        /// <remarks>
        /// Returns null if last notification info collection does not contain the specified rule.
        /// </remarks>
        public AlertNotificationInfo GetLastNotificationInfo(int ruleId)
        {
            // SingleOrDefault returns null when no entry has the rule, and throws
            // InvalidOperationException when two parsed entries share the same rule id.
            return GetLastNotificationInfos().SingleOrDefault(i => i.RuleId == ruleId);
        }

        /// <summary>
        /// Sets last notification info for the specified rule.
        /// </summary>
        /// <param name="notificationInfo">Last notification info.</param>
        /// <remarks>
        /// Adds <see cref="NotificationInfo.RuleId">new notification info to the collection</see> 
        /// or updates <see cref="AlertNotificationInfo.LastNotificationDate"/> if rule already exists.
        /// </remarks>
        public void SetLastNotificationInfo(AlertNotificationInfo notificationInfo)
        {
            // A fresh parse each time, so the list must be written back to LastNotificationInfo
            // for the change to stick. notificationInfo must not be null.
            var infos = GetLastNotificationInfos();
            // Only entries that parsed successfully are candidates. Segments that failed to parse
            // are dropped from the rewritten string.
            var existing = infos.SingleOrDefault(i => i.RuleId == notificationInfo.RuleId);
            if (existing != null)
            {
                existing.LastNotificationDate = notificationInfo.LastNotificationDate;
            }
            else
            {
                // Stores a new instance built from the rule id and date rather than the caller's
                // object.
                existing = new AlertNotificationInfo(notificationInfo.RuleId, notificationInfo.LastNotificationDate);
                infos.Add(existing);
            }
            // Each entry is written as its ToString form separated by ";". The round trip depends
            // on that form matching the "ruleId=date" pattern parsed below.
            LastNotificationInfo = string.Join(";", infos);
        }

        /// <summary>
        /// Extracts all last notification infos from <see cref="LastNotificationInfo"/>.
        /// </summary>
        /// <returns>Last notification infos parsed from <see cref="LastNotificationInfo"/> or empty collection.</returns>
        public List<AlertNotificationInfo> GetLastNotificationInfos()
        {
            // A null or empty LastNotificationInfo yields an empty list.
            var result = new List<AlertNotificationInfo>();
            if (!string.IsNullOrEmpty(LastNotificationInfo))
            {
                var infos = LastNotificationInfo.Split(';');
                foreach (var s in infos)
                {
                    // A segment is kept only when it has exactly two '='-separated parts, an
                    // integer rule id and a date. The date is parsed with the current culture and
                    // adjusted to UTC. For "3=<date>;x=1", only rule 3 is returned.
                    var ruleIdDate = s.Split('=');
                    int ruleId;
                    DateTime date;
                    if (ruleIdDate.Length == 2 && int.TryParse(ruleIdDate[0], out ruleId) &&
                        DateTime.TryParse(ruleIdDate[1], null, System.Globalization.DateTimeStyles.AdjustToUniversal,
                            out date))
                    {
                        var info = new AlertNotificationInfo(ruleId, date);
                        result.Add(info);
                    }
                }
            }
            return result;
        }
    }
}
