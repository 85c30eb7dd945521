/*
 * Base for a chosen credential: subclasses report their credential type, a display string and a
 * serialized form, and say whether saving is allowed.
 */
using MelmeLin.Transport.STS;

namespace MelmeLin.Client.UI.Extensibility
{
	public abstract class SelectedCredentials
	{
		public abstract EClientCredentialType CredentialType { get; }
		
		public abstract string GetCredentialsInfo();

		//dataType serialization
		public abstract string Pack();

		public abstract bool CanSave
		{
			get;
		}
	}
}
