/*
 * Reply carrying the array of certificate templates found on the CA.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaTemplatesResult :	ServerActionResultBase
	{
		[DataMember]
		public CertificateTemplate[] Templates { get; set; }
	}
}
