/*
 * Lists the channels a notification can be sent through: e-mail, SMS or syslog.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum NotificationTransport
    {
        EMail = 1,
        SMS = 2,
        Syslog = 3
    }
}
