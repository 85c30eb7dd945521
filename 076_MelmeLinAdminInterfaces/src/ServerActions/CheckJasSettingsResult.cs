/*
 * Result of a Jas settings check: a validity flag and a message text.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class CheckJasSettingsResult : ServerActionResultBase
	{
		[DataMember]
		public bool IsValid { get; set; }

		[DataMember]
		public string Message { get; set; }
	}
}
