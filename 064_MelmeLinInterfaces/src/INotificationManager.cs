using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Common;
using System;
using System.Collections.Generic;

namespace MelmeLin.Interfaces
{
  /// <summary>
  /// Queue, templates, rules and transport settings for notifications.
  /// </summary>
  public interface INotificationManager 
  {
    /// <summary>
    /// Reloads cached entities, such as rules and templates, after the stored data changes.
    /// </summary>
    void RefreshCachedEntities();

    /// <summary>
    /// Взять первый не обработанный EmailQueue и пометить как обрабатываемый.
    /// </summary>
    /// <returns>Следующая запись для отправки уведомления или null если записи отсутствуют</returns>
    NotificationQueue DequeueRegularNotification();

    /// <summary>
    /// Взять первый не обработанный EmailQueueError и пометить как обрабатываемый.
    /// </summary>
    /// <returns>Следующая запись об ошибки для отправки уведомления или null если записи отсутствуют</returns>    
    NotificationQueue DequeueErrorNotification();

    /// <summary>
    /// Удалить очередь из EmailQueue
    /// </summary>
    /// <param name="id">Код очереди</param>
    void DeleteNotificationQueue(int id);

    /// <summary>
    /// Set first process date into EmailQueue or EmailQueueError
    /// If Exception is not null - set LastProcessDate.
    /// </summary>
    /// <param name="id">notification id in db</param>
    /// <param name="processDate">first date when try to process notification</param>
    /// <param name="ex">exception when process notification</param>
    void UpdateFirstProcessDateNotificationQueue(int id, DateTime processDate, Exception ex);

    /// <summary>
    /// Set last process date into EmailQueue or EmailQueueError.
    /// </summary>
    /// <param name="id">notification id in db</param>
    /// <param name="lastProcessDate">last date when try to process notification</param>
    /// <param name="ex">exception when process notification</param>
    void UpdateLastProcessDateNotificationQueue(int id, DateTime lastProcessDate, Exception ex);

    /// <summary>
    /// Invoke a new notifications.
    /// </summary>
    /// <param name="queues">Notification queues collection</param>
    void InsertNotificationQueue(IEnumerable<NotificationQueue> queues);

    /// <summary>
    /// Journals a notification event with its message text; the audit context may be null.
    /// </summary>
    void PublishNotificationEvent(INotificationEvent log, string message, AuditContext context = null);

    /// <summary>
    /// Message types of the admin events that can trigger notifications, either limited to
    /// user-related ones or all of them.
    /// </summary>
    NotificationInfo[] GetUserAdminEventMessageTypes();

    NotificationInfo[] GetAdminEventMessageTypes();

    /// <summary>
    /// Templates are created, updated and deleted by integer id.
    /// </summary>
    NotificationTemplate GetNotificationTemplateById(int templateId);
    void CreateNotificationTemplate(NotificationTemplate template);
    void UpdateNotificationTemplate(NotificationTemplate template);
    void DeleteNotificationTemplate(int templateId);

    /// <summary>
    /// Notification rules follow the same create, update and delete pattern.
    /// </summary>
    NotificationRule[] GetNotificationRules();
    void CreateNotificationRule(NotificationRule rule);
    void UpdateNotificationRule(NotificationRule rule);
    void DeleteNotificationRule(int ruleId);

    /// <summary>
    /// The SMTP password is returned decrypted unless decryptPassword is false.
    /// </summary>
    EmailNotificationTransportConfig GetEmailNotificationTransportConfig(bool decryptPassword = true);
    void UpdateEmailNotificationTransportConfig(EmailNotificationTransportConfig config);

    /// <summary>
    /// Reads and replaces the syslog transport settings.
    /// </summary>
    SyslogNotificationTransportConfig GetSyslogNotificationTransportConfig();
    void UpdateSyslogNotificationTransportConfig(SyslogNotificationTransportConfig config);

    /// <summary>
    /// Get list of notification templates filtered by transport type mask.
    /// </summary>
    /// <param name="transport">Notification transport type mask</param>
    /// <returns>List of notification templates</returns>
    NotificationTemplate[] GetNotificationTemplates(NotificationTransport? transport);
  }
}
