/*
 * Request for the certificate templates available on the CA described by CaConfig.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaTemplatesArgs : ServerActionArgsBase
	{
		[DataMember]
		public CaConfig CaConfig { get; set; }
		public override string OperationName
		{
			get { return "EMS_CA_READ"; }
		}
	}
}
