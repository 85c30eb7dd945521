/*
 * Request to revoke a token object by id, optionally also deleting it, under the TOKEN_SYNC
 * operation name.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class RevokeTokenObjectArgs : ServerActionArgsBase
	{
		[DataMember]
		public  int TokenObjectId { get; set; }
		[DataMember]
		public  bool DeleteObject { get; set; }
		public override string OperationName
		{
			get { return "TOKEN_SYNC"; }
		}
	}
}
