/*
 * Arguments carrying token applets for a crypto device count check, run under CRYPTO_DEVICE_READ
 * rather than the CONFIG_READ used by the other actions here.
 */
#region using

using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class CheckCryptoDeviceCountArgs : ServerActionArgsBase
	{
		[DataMember]
		public IEnumerable<Applet> TokenApplets { get; set; }

		#region ServerActionArgsBase Members

		public override string OperationName
		{
			get { return "CRYPTO_DEVICE_READ"; }
		}

		#endregion
	}
}
