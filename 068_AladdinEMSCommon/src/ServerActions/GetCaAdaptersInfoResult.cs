/*
 * Reply carrying the serialized array of CA adapter descriptions.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaAdaptersInfoResult : ServerActionResultBase
	{
		[DataMember]
		public CaAdapterInfo[] AdaptersInfo { get; set; }
	}
}
