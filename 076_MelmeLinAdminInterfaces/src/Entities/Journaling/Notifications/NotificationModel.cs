/*
 * Declares the notification data context, with sets for queued notifications, rules and their
 * items, templates and transport settings, plus two read-only event interfaces, the syslog one
 * adding message, date, host, category and user name to the base event.
 */
using System;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    /// <summary>
    ///   <p xml:lang="ru">Определяет диалект T-SQL для таблиц оповещений.</p>
    /// </summary>
    [ModelName("Entities.Journaling.Notifications.NotificationModel", typeof(NotificationDbContext))]
    public interface INotificationDbContext : IDbContextBase
    {
        #region Properties.public
	
        IDbSet<NotificationQueue> NotificationQueues { get; set; }
        IDbSet<NotificationRule> NotificationRules { get; set; }
        IDbSet<NotificationRuleItem> NotificationRuleItems { get; set; }
        IDbSet<NotificationTemplate> NotificationTemplates { get; set; }
        IDbSet<NotificationTransportSettings> NotificationTransportSettings { get; set; }

        #endregion
    }

    /// <summary>
    /// Every member is get-only, so code holding this interface can read an event but not change
    /// it.
    /// </summary>
    public interface INotificationEvent
    {
        int EventTypeId { get; }
        int EventMessageId { get; }
        EventMessageType EventMessageType { get; }
        string Exception { get; }
    }

    public interface ISyslogEntry : INotificationEvent
    {
        string Message { get; }
        DateTime EventDate { get; }
        string Hostname { get; }
        string EventCategoryCode { get; }
        /// <summary>
        /// Redeclaring Exception with the same name and type hides the inherited member; one public
        /// property in an implementing class satisfies both.
        /// </summary>
        string Exception { get; }
        string UserName { get; }
    }
}
