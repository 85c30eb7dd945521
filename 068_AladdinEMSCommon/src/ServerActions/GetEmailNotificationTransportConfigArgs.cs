/*
 * Arguments with no fields, asking for the email notification transport configuration;
 * OperationName returns "CONFIG_READ".
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.Journaling;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetEmailNotificationTransportConfigArgs : ServerActionArgsBase
    {
        public override string OperationName
        {
            get { return "CONFIG_READ"; }
        }
    }
}
