/*
 * One event message selected by a notification rule, with a bit mask of the event types that pass
 * it. Wrap makes a detached copy of its scalar fields.
 */
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    public class NotificationRuleItem: IWrapping<NotificationRuleItem>
    {
        protected bool m_Wrapped;
        
        public int EventMessageId { get; set; }
        public int NotificationRuleId { get; set; }
        public virtual NotificationRule NotificationRule { get; set; }
        public int EventMessageTypeId { get; set; }

        public NotificationRuleItem()
        {
            EventMessageTypeId = 1;
        }

        public int StateMask { get; set; }

        /// <summary>
        /// Zero always passes; otherwise every bit of eventType must be set in StateMask. With
        /// StateMask 5, eventType 4 passes (4 &amp; 5 = 4) and eventType 6 fails (6 &amp; 5 = 4).
        /// </summary>
        public bool EventTypeIsEnabled(int eventType)
        {
            if (eventType == 0)
                return true;
            
            return (StateMask & eventType) == eventType;
        }

        #region IWrapping

        /// <summary>
        /// The copy keeps StateMask, so it lets through the same event types as the original.
        /// </summary>
        public NotificationRuleItem Wrap()
        {
            if (m_Wrapped)
                return this;

            // The copy carries NotificationRuleId but not the NotificationRule reference.
            var w = new NotificationRuleItem()
            {
                m_Wrapped = true,

                NotificationRuleId = NotificationRuleId,
                EventMessageId = EventMessageId,
                EventMessageTypeId = EventMessageTypeId,
                StateMask = StateMask
            };
            
            return w;
        }
        #endregion

        /// <summary>
        /// Formats the type code, a dot and the message id; for example, type 1 and message 42 give
        /// "1.42".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}", EventMessageTypeId, EventMessageId);
        }
    }
}
