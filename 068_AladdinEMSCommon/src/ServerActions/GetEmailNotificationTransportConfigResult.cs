/*
 * Result that carries one EmailNotificationTransportConfig in its Config member, sent as a data
 * contract member.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetEmailNotificationTransportConfigResult : ServerActionResultBase
    {
        [DataMember]
        public EmailNotificationTransportConfig Config { get; set; }
    }
}
