/*
 * Request with no payload asking for CA adapter information under the EMS_CA_READ operation name.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaAdaptersInfoArgs : ServerActionArgsBase
	{
		public override string OperationName
		{
			get { return "EMS_CA_READ"; }
		}
	}
}
