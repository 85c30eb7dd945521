/*
 * Jas status snapshot with three independent flags: connection, crypto storage mount and QR code
 * web service connection.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class GetJasStatusResult : ServerActionResultBase
	{
		[DataMember]
		public bool Connected { get; set; }

		[DataMember]
		public bool CryptoStorageMounted { get; set; }

		[DataMember]
		public bool QrCodeWebServiceConnected { get; set; }
	}
}
