/*
 * An exception type for the journaling manager, with string IDs for event-category, event-log,
 * alert, notification and log-entry errors. As in DatabaseMgrException, each ID value equals its
 * field name, and every constructor passes its arguments straight to EAPLocaleException.
 */
using System;
using System.Runtime.Serialization;


namespace MelmeLin.Common.Exceptions
{
    [Serializable]
    public class JournalingMgrException : EAPLocaleException
    {
        /// <summary>
        /// The IDs are static readonly rather than const, so other assemblies read them at run
        /// time. The list mixes the String and string spellings, which name the same type.
        /// </summary>
        public static readonly String E_EAP_JOURNAL_EVENTCATEGORY_GET_LIST = "E_EAP_JOURNAL_EVENTCATEGORY_GET_LIST";

        public static readonly String E_EAP_JOURNAL_EVENTCATEGORY_ADD = "E_EAP_JOURNAL_EVENTCATEGORY_ADD";

        public static readonly String E_EAP_JOURNAL_EVENTCATEGORY_UPDATE_NOTEXIST = "E_EAP_JOURNAL_EVENTCATEGORY_UPDATE_NOTEXIST";

        public static readonly String E_EAP_JOURNAL_EVENTCATEGORY_UPDATE = "E_EAP_JOURNAL_EVENTCATEGORY_UPDATE";

        public static readonly String E_EAP_JOURNAL_GETADMINEVENTLOG = "E_EAP_JOURNAL_GETADMINEVENTLOG";

        public static readonly String E_EAP_JOURNAL_GETAUTHEVENTLOG = "E_EAP_JOURNAL_GETAUTHEVENTLOG";

        public static readonly String E_EAP_JOURNAL_GETTOTALAUTHEVENTLOG_COUNT = "E_EAP_JOURNAL_GETTOTALAUTHEVENTLOG_COUNT";

        public static readonly String E_EAP_JOURNAL_GETALERT_LIST = "E_EAP_JOURNAL_GETALERT_LIST";

        public static readonly String E_EAP_JOURNAL_GETNEWALERT_LIST = "E_EAP_JOURNAL_GETNEWALERT_LIST";

        public static readonly String E_EAP_JOURNAL_MARK_ALERT = "E_EAP_JOURNAL_MARK_ALERT";

        public static readonly string E_EAP_JOURNAL_ALERT_NOTFOUND = "E_EAP_JOURNAL_ALERT_NOTFOUND";

        public static readonly string E_EAP_JOURNAL_ALERTS_NOTFOUND = "E_EAP_JOURNAL_ALERTS_NOTFOUND";

        public static readonly string E_EAP_JOURNAL_CLIENTEVENTLOGS_GET_LIST = "E_EAP_JOURNAL_CLIENTEVENTLOGS_GET_LIST";

        public static readonly string E_EAP_JOURNAL_GETTOTALALERT_COUNT = "E_EAP_JOURNAL_GETTOTALALERT_COUNT";

        public static readonly string E_EAP_JOURNAL_GETTOTALCLIENTEVENTLOG_COUNT = "E_EAP_JOURNAL_GETTOTALCLIENTEVENTLOG_COUNT";

        public static readonly string E_EAP_JOURNAL_GETTOTALADMINEVENTLOG_COUNT = "E_EAP_JOURNAL_GETTOTALADMINEVENTLOG_COUNT";

        /// <summary>
        /// The NOTIFICATION IDs, E_EAP_UNKNOWN_NOTIFICATION_TYPE and E_EAP_WRONG_LOG_ENTRY_FORMAT
        /// lack the JOURNAL part used above them. They are still declared on this class and are
        /// reached through JournalingMgrException.
        /// </summary>
        public static readonly string E_EAP_NOTIFICATION_RULE_IS_NOT_FOUND = "E_EAP_NOTIFICATION_RULE_IS_NOT_FOUND";

        public static readonly string E_EAP_NOTIFICATION_RULE_IS_EXISTS = "E_EAP_NOTIFICATION_RULE_IS_EXISTS";

        public static readonly string E_EAP_NOTIFICATION_TEMPLATE_IS_NOT_FOUND = "E_EAP_NOTIFICATION_TEMPLATE_IS_NOT_FOUND";

        public static readonly string E_EAP_NOTIFICATION_TEMPLATE_IS_EXISTS = "E_EAP_NOTIFICATION_TEMPLATE_IS_EXISTS";

        public static readonly string E_EAP_NOTIFICATION_INVALID_TARGET_TYPE = "E_EAP_NOTIFICATION_INVALID_TARGET_TYPE";

        public static readonly string E_EAP_NOTIFICATION_TEMPLATE_IS_USED = "E_EAP_NOTIFICATION_TEMPLATE_IS_USED";

        public static readonly string E_EAP_NOTIFICATION_INVALID_MESSAGE_TYPE = "E_EAP_NOTIFICATION_INVALID_MESSAGE_TYPE";

        public static readonly string E_EAP_UNKNOWN_NOTIFICATION_TYPE = "E_EAP_UNKNOWN_NOTIFICATION_TYPE";

        public static readonly string E_EAP_WRONG_LOG_ENTRY_FORMAT = "E_EAP_WRONG_LOG_ENTRY_FORMAT";

        /// <summary>
        /// This class has the same constructor set as DatabaseMgrException. An (ID, Exception) call
        /// binds to the inner-exception overload, and an ID alone binds to the single-argument one,
        /// not to this params form.
        /// </summary>
        public JournalingMgrException(String ID, Exception InnerEx, params Object[] Args) : base(ID, InnerEx, Args) { }

        public JournalingMgrException(String ID, params Object[] Args) : base(ID, Args) { }

        public JournalingMgrException(String ID, Exception InnerEx) : base(ID, InnerEx) { }

        public JournalingMgrException(String ID) : base(ID) { }

        /// <summary>
        /// A formatter calls this serialization constructor when it rebuilds the exception. All
        /// stored data is restored by the base class.
        /// </summary>
        public JournalingMgrException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
