/*
 * Request naming a CA configuration and template OID whose details are wanted; OperationName is
 * not a data member, so it is not serialized.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaTemplateInfoArgs : ServerActionArgsBase
	{
		[DataMember]
		public CaConfig CaConfig { get; set; }
		[DataMember]
		public string TemplateOid { get; set; }

		public override string OperationName
		{
			get { return "EMS_CA_READ"; }
		}
	}
}
