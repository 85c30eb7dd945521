/*
 * The password the user entered, plus whether a reset was requested.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.UserInput
{
	[DataContract]
	public class InputPasswordResult
	{
		[DataMember]
		public string Password { get; set; }

		[DataMember]
		public bool NeedResetPassword { get; set; }

		public override string ToString()
		{
			// Shows only whether a password is present, not its text.
			return string.Format("HasPassword='{0}' NeedResetPassword='{1}'", !string.IsNullOrEmpty(Password), NeedResetPassword);
		}
	}
}
