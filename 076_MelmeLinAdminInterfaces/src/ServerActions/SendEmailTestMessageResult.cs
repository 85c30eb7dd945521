/*
 * Result of an email test send, reduced to a success flag.
 */
#region using

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

#endregion

namespace MelmeLin.Admin.Interfaces.ServerActions {
	[DataContract]
	public class SendEmailTestMessageResult : ServerActionResultBase
	{
		[DataMember]
		public bool Success { get; set; }
	}
}
