/*
 * Notification recipients: Admin is 1 and User is 2, shown with localized names.
 */
#region Using directives

using System.ComponentModel;
using MelmeLin.Common.Localization;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum NotificationTarget
    {
        Admin = 1,
        User = 2
    }
}
