/*
 * Holds one authentication event log entry and renders its message the same lazy, cached way as
 * the other log entries. The differences are that the enum lookup key uses Category, the id comes
 * from EventMessageId, and a formatting failure yields the literal "Unknown". Hostname and
 * EventCategoryCode always return empty strings. Exception and EventMessageType have private
 * setters that nothing in this class assigns, so they keep their default values. Wrap copies the
 * stored fields and wraps EventCategory, but not the cached message strings.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Authentication event log record. Represents log entry. Like Windows event.
    /// </summary>
    public class AuthEventLog : IWrapping<AuthEventLog>, ISyslogEntry, INotificationEvent
    {
        /// <summary>
        /// Column descriptors for the authentication log list. EventDate is the default sort, in
        /// descending order, and the other three columns set AllowSort = false.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters =
        {
            new SortPropertyInfo("EventDate", Messages.I_EAP_COMMON_EVENT_TIME)
            {
                DefaultSort = true, VisibleIndex = 1, Asc = false
            },
            new SortPropertyInfo("UserName", Messages.I_EAP_COMMON_PLAN_EVENT_TIME)
            {
                VisibleIndex = 2, AllowSort = false
            },
            new SortPropertyInfo("Category", "Category", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CATEGORY,
                typeof (Dictionary<string, string>))
            {
                VisibleIndex = 3, AllowSort = false
            },
            new SortPropertyInfo("Message", Messages.I_EAP_COMMON_DESCRIPTION)
            {
                VisibleIndex = 4, AllowSort = false
            }
        };

        /// <summary>
        /// Name of the date property, matching the default sort column above.
        /// </summary>
        public const string SortPropertyEventDate = "EventDate";

        private string _message;
        private string _messageTagged;
        protected bool m_Wrapped;

        /// <summary>
        /// Event unique id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Event date
        /// </summary>
        public DateTime EventDate { get; set; }

        /// <summary>
        /// Name of executing admin
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Type of message (Error, Warning, Info)
        /// </summary>
        public int EventTypeId { get; set; }

        /// <summary>
        /// Message object - contain custom or system messages
        /// </summary>
        public int EventMessageId { get; set; }

        /// <summary>
        /// Arguments of message
        /// </summary>
        public string Arg1 { get; set; }

        public string Arg2 { get; set; }
        
        public string Arg3 { get; set; }

        public string Arg4 { get; set; }

        /// <summary>
        /// Event category - detailing classification of subsystem event category
        /// <seealso cref="MelmeLin.Admin.Interfaces.Client.IJournal"/>
        /// </summary>
        public string Category { get; set; }

        public virtual EventCategory EventCategory { get; set; }

        #region IWrapping<AuthEventLog> Members

        /// <summary>
        /// Returns itself when already wrapped. Otherwise it builds a copy without the cached
        /// message strings, so the copy formats its message again on first read.
        /// </summary>
        public AuthEventLog Wrap()
        {
            if (m_Wrapped) return this;
            var result = new AuthEventLog
            {
                m_Wrapped = true,
                Id = Id,
                EventDate = EventDate,
                EventTypeId = EventTypeId,
                Category = Category,
                UserName = UserName,
                EventCategory = EventCategory,
                EventMessageId = EventMessageId,
                Arg1 = Arg1,
                Arg2 = Arg2,
                Arg3 = Arg3,
                Arg4 = Arg4
            };
            // Replaces the reference copied in the initializer with a wrapped copy, and leaves it
            // null when there is no category.
            if (EventCategory != null) result.EventCategory = EventCategory.Wrap();
            return result;
        }

        #endregion

        /// <summary>
        /// Returns an empty string when no localized format exists. If String.Format throws, it
        /// returns the fixed, unlocalized text "Unknown".
        /// </summary>
        public static string Format(Enum messageType, params object[] args)
        {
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
                return "Unknown";
            }
        }

        #region ISyslogEntry Members

        public string Message
        {
            get
            {
                // Computes the plain-text message from MessageTagged on first read and caches it.
                return _message ?? (_message = ObjectLink.ParseToPlainText(MessageTagged));
            }
        }

        public string Hostname
        {
            get { return ""; }
        }


        public string EventCategoryCode
        {
            get { return ""; }
        }


        public string MessageTagged
        {
            get
            {
                if (_messageTagged == null)
                {
                    // The lookup key uses Category here, paired with this runtime type.
                    var key = new EnumMapKey(GetType(), Category);
                    var messageType = Enum.ToObject(
                        Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(key) ?? typeof(AdminEventMessageType),
                        EventMessageId) as Enum;
                    // The string[] Args becomes the params array, so {0} to {3} take Arg1 to Arg4.
                    _messageTagged = Format(messageType, Args);
                }

                return _messageTagged;
            }
        }

        public string[] Args
        {
            // Returns a new array on each read, so changing it does not change Arg1 to Arg4.
            get { return new[] { Arg1, Arg2, Arg3, Arg4 }; }
            // A null value clears all four arguments, missing slots become null, and extra
            // elements are dropped. The cached messages are not reset.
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

        #endregion

        private MelmeLin.Common.Interfaces.EventMessageType eventMessageType;
        public EventMessageType EventMessageType
        {
            get
            {
                return eventMessageType;
            }
            private set
            {
                eventMessageType = value;
            }
        }
        public string Exception { get; private set; }

        #region IEvenLogAdapter members
        /// <summary>
        /// Read-only alias that returns UserName.
        /// </summary>
        public string Username { get { return UserName; } }
        #endregion
    }
}
