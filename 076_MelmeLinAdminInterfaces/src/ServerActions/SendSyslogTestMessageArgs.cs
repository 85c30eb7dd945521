/*
 * Arguments for sending a test syslog message with a given transport configuration, run under the
 * CONFIG_READ operation name.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class SendSyslogTestMessageArgs : ServerActionArgsBase
	{
		[DataMember]
		public SyslogNotificationTransportConfig Config { get; set; }

		#region ServerActionArgsBase Members

		public override string OperationName
		{
			get { return "CONFIG_READ"; }
		}

		#endregion
	}
}
