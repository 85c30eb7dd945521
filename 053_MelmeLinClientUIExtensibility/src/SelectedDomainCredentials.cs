/*
 * Windows credentials with no data of their own: Pack gives an empty string, and Unpack ignores
 * its argument and returns a fresh instance, so saving always round-trips.
 */
using MelmeLin.Transport.STS;

namespace MelmeLin.Client.UI.Extensibility
{
	public class SelectedDomainCredentials : SelectedCredentials
	{
		public override EClientCredentialType CredentialType
		{
			get
			{
				return EClientCredentialType.Windows;
			}
		}

		/// <summary>
		/// Returns null, so callers that display this info must handle null.
		/// </summary>
		public override string GetCredentialsInfo()
		{
			return null;
		}

		public static SelectedCredentials Unpack(string strData)
		{
			SelectedDomainCredentials result = new SelectedDomainCredentials();
			return result;
		}

		public override string Pack()
		{
			return string.Empty;
		}

		public override bool CanSave
		{
			get
			{
				return true;
			}
		}
	}
}
