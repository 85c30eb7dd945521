/*
 * Argument-free request for the Jas status, sent under the CONFIG_READ operation name.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class GetJasStatusArgs : ServerActionArgsBase
	{
		#region ServerActionArgsBase Members

		public override string OperationName
		{
			get { return "CONFIG_READ"; }
		}

		#endregion
	}
}
