/*
 * Arguments for checking a set of Jas connection settings: endpoint, credentials, security type
 * and optional QR code web service options. The check runs under the CONFIG_READ operation name.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Common.WCF;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class CheckJasSettingsArgs : ServerActionArgsBase
	{
		[DataMember]
		public string Url { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public string Password { get; set; }

		[DataMember]
		public SecurityType SecurityType { get; set; }

		[DataMember]
		public bool UseQrCodeWebService { get; set; }

		[DataMember]
		public bool ValidateQrCodeWebService { get; set; }

		[DataMember]
		public string QrCodeWebServiceUrl { get; set; }

		#region ServerActionArgsBase Members

		public override string OperationName
		{
			get { return "CONFIG_READ"; }
		}

		#endregion
	}
}
