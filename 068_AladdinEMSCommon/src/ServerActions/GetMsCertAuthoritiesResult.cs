/*
 * Reply carrying information about each certificate authority found.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetMsCertAuthoritiesResult : ServerActionResultBase
	{
		[DataMember]
		public CAInfo[] CaInformation { get; set; }
	}
}
