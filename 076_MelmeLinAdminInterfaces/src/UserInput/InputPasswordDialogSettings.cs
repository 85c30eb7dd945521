/*
 * Settings for a password input dialog: the title, the reset option and its default, information
 * text, a server error and reset confirmation text.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.UserInput
{
	[DataContract]
	public class InputPasswordDialogSettings
	{
		[DataMember]
		public string Title { get; set; }

		[DataMember]
		public bool CanResetPassword { get; set; }

		[DataMember]
		public bool ResetChecked { get; set; }

		[DataMember]
		public string Information { get; set; }

		[DataMember]
		public string ServerError { get; set; }

		[DataMember]
		public string ResetConfirmMessage { get; set; }

		public override string ToString()
		{
			// ResetConfirmMessage is left out of this text.
			return string.Format("Title='{0}' CanResetPassword='{1}' Information='{2}' ServerError='{3}' ResetChecked='{4}'",
				 Title,
				 CanResetPassword,
				 Information,
				 ServerError,
				 ResetChecked);
		}
	}
}
