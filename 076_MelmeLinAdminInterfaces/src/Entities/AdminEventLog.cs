/*
 * Stores one admin event log entry, holding a numeric message id and up to four string arguments,
 * and turns them into a localized message only when it is first read. MessageTagged looks up an
 * enum type for this runtime type and EventCategoryCode in the global Object2EnumMapper, falling
 * back to AdminEventMessageType, converts MessageId to that enum and formats it with Args. Message
 * then reduces that tagged text to plain text through ObjectLink. Both strings are cached in
 * private fields, so changing MessageId, the arguments or the category after the first read leaves
 * them stale. Wrap builds a detached copy that keeps the cached text and holds wrapped Application
 * and EventCategory objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using EventType = MelmeLin.Admin.Interfaces.EventType;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Структура файла для запоминания событий административного функционала
    /// </summary>
    public class AdminEventLog : IWrapping<AdminEventLog>, ISyslogEntry, INotificationEvent
    {
        public const int MaxArgSize = 200;

        /// <summary>
        /// Column descriptors for the admin event list. VisibleIndex 1 to 7 gives the display
        /// order. EventDate is the default sort column, and every other column sets AllowSort =
        /// false. The category column is declared with a Dictionary&lt;string, string&gt; value
        /// type.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters =
        {
            new SortPropertyInfo("EventDate", "AdminEventLog.EventDate", Messages.I_EAP_COMMON_EVENT_TIME)
            {
                // Descending default sort on EventDate, so the most recent events are listed
                // first.
                DefaultSort = true, VisibleIndex = 1, Asc = false
            },
            new SortPropertyInfo("App", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_APPLICATION)
            {
                VisibleIndex = 2, AllowSort = false
            },
            new SortPropertyInfo("EventCategoryCode", "EventCategoryCode", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CATEGORY,
                typeof (Dictionary<string, string>))
            {
                VisibleIndex = 3, AllowSort = false
            },
            new SortPropertyInfo("Message", Messages.I_EAP_COMMON_DESCRIPTION)
            {
                VisibleIndex = 4, AllowSort = false
            },
            new SortPropertyInfo("UserName", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_ACCOUNT_NAME)
            {
                VisibleIndex = 5, AllowSort = false
            },
            new SortPropertyInfo("Hostname", "AdminEventLog.Hostname", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_HOST_NAME)
            {
                VisibleIndex = 6, AllowSort = false
            },
            new SortPropertyInfo("AdminHostname", "AdminEventLog.AdminHostname", MelmeLin.Common.Localization.Messages.I_EAP_COMMON_ADMIN_HOST_NAME)
            {
                VisibleIndex = 7, AllowSort = false
            }
        };

        /// <summary>
        /// Cache for Message; null means it has not been computed yet.
        /// </summary>
        private string _message;
        /// <summary>
        /// Cache for MessageTagged; null means it has not been computed yet.
        /// </summary>
        private string _messageTagged;
        /// <summary>
        /// True only on copies made by Wrap, so calling Wrap on such a copy returns the same
        /// instance.
        /// </summary>
        protected bool m_Wrapped;

        public int Id { get; set; }
        public DateTime EventDate { get; set; }
        public int EventTypeId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int MessageId { get; set; }
        public string Arg1 { get; set; }
        public string Arg2 { get; set; }
        public string Arg3 { get; set; }
        public string Arg4 { get; set; }
        public string Exception { get; set; }
        public string EventData { get; set; }
        public Guid? ApplicationId { get; set; }
        public string EventCategoryCode { get; set; }
        public string Hostname { get; set; }
        public string AdminHostname { get; set; }
        public Guid? ContextId { get; set; }
        public virtual Application Application { get; set; }
        public virtual EventCategory EventCategory { get; set; }

        #region ISyslogEntry Members

        public string[] Args
        {
            // Returns a new four-element array on each read, so changing the returned array does
            // not change Arg1 to Arg4.
            get { return new[] {Arg1, Arg2, Arg3, Arg4}; }
            // A null value clears all four arguments. A shorter array leaves the missing slots
            // null, and elements after the fourth are dropped. For example, {"a","b"} sets
            // Arg1="a", Arg2="b" and Arg3=Arg4=null. The cached message is not reset.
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
                    _message = ObjectLink.ParseToPlainText(MessageTagged);
                }
                return _message;
            }
        }

        public string MessageTagged
        {
            get
            {
                if (_messageTagged == null)
                {
                    // The key pairs the runtime type with the category code, so different
                    // categories can map the same MessageId to different enums.
                    var key = new EnumMapKey(GetType(), EventCategoryCode);
                    // Enum.ToObject also accepts integers that match no named member, so an
                    // unknown MessageId still yields an enum value to look up.
                    var messageType = Enum.ToObject(
                        Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(key) ?? typeof (AdminEventMessageType),
                        MessageId) as Enum;
                    // A string[] passed to params object[] becomes the argument array itself, so
                    // placeholders {0} to {3} take Arg1 to Arg4.
                    _messageTagged = Format(messageType, Args);
                }

                return _messageTagged;
            }
        }
        #endregion

        /// <summary>
        /// Gets the localized format string for the enum value. It returns an empty string when
        /// there is none. When String.Format throws, for example because a placeholder index goes
        /// past the supplied arguments, it returns the localized PlainText text formatted with no
        /// arguments instead.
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
                return Format(AdminEventMessageType.PlainText);
            }
        }

        #region System.Object Customization

        /// <summary>
        /// Name of admin account.
        /// </summary>
        /// <example><![CDATA[DOMEN1\JohnDoo]]></example>
        /// <seealso cref="AdminEventLog.UserName"/>
        /// <seealso cref="AdminEventLog.UserId"/>
        [DataMember]
        public string AdminUserName { get; set; }


        #endregion

        #region IWrapping<AdminEventLog> Members

        /// <summary>
        /// Copies the scalar fields and both cached message strings into a new instance marked as
        /// wrapped. It then replaces the navigation properties with their own wrapped copies, so
        /// the result holds no references to the original related objects.
        /// </summary>
        public AdminEventLog Wrap()
        {
            if (m_Wrapped) return this;
            var result = new AdminEventLog
            {
                m_Wrapped = true,
                Id = Id,
                ContextId = ContextId,
                AdminUserName = AdminUserName,
                EventDate = EventDate,
                EventTypeId = EventTypeId,
                UserId = UserId,
                UserName = UserName,
                MessageId = MessageId,
                Arg1 = Arg1,
                Arg2 = Arg2,
                Arg3 = Arg3,
                Arg4 = Arg4,
                Exception = Exception,
                EventData = EventData,
                ApplicationId = ApplicationId,
                EventCategoryCode = EventCategoryCode,
                Hostname = Hostname,
                AdminHostname = AdminHostname,
                _message = _message,
                _messageTagged = _messageTagged
            };

            if (Application != null) result.Application = Application.Wrap();
            if (EventCategory != null) result.EventCategory = EventCategory.Wrap();

            return result;
        }

        #endregion

        #region object custom

        /// <summary>
        /// Casts EventTypeId to EventType, so a value with no named member prints as its number.
        /// Reading Message here can trigger formatting, and any exception is turned into a fallback
        /// string.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("EventCategoryCode={0}, EventTypeId={1}, UserId={2}, Message={3}",
                    EventCategoryCode, (EventType) EventTypeId, UserId, Message);
            }
            catch (Exception exc)
            {
                return string.Format("Failed to format AdminEventLog with exception {0}",
                    exc.Message);
            }
        }

        #endregion

        #region INoticationEvent Members

        /// <summary>
        /// Gets <see cref="MessageId"/>.
        /// </summary>
        public int EventMessageId
        {
            get { return MessageId; }
        }

        /// <summary>
        /// Gets <see cref="MelmeLin.Common.Interfaces.EventMessageType.LogEntry"/>
        /// </summary>
        public EventMessageType EventMessageType
        {
            get { return EventMessageType.AdminEventLog; }
        }

        #endregion
    }
}
