/*
 * Outcome of the crypto device count check: a validity flag and a status text.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class CheckCryptoDeviceCountResult : ServerActionResultBase
	{
		[DataMember]
		public bool IsValid { get; set; }

		[DataMember]
		public string Status { get; set; }
	}
}
