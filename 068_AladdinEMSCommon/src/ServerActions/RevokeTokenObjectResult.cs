/*
 * Reply carrying the token object's state after the revoke request.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.EMS;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class RevokeTokenObjectResult : ServerActionResultBase
	{
		[DataMember]
		public TokenObjectState ObjectState { get; set; }
	}
}
