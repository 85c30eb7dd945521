/*
 * Input field variant that adds a checked state.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.UserInput
{
	[DataContract]
	public class CheckField : InputField
	{
		[DataMember]
		public bool Checked { get; set; }
	}
}
