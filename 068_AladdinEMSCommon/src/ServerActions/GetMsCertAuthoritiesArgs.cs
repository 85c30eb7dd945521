/*
 * Request with no payload listing the available CAs under the EMS_CA_READ operation name.
 */
using MelmeLin.Admin.Interfaces.Commands;
using System.Runtime.Serialization;


namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetMsCertAuthoritiesArgs : ServerActionArgsBase
	{
		public override string OperationName
		{
			get { return "EMS_CA_READ"; }
		}
	}
}
