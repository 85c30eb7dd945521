/*
 * Domain credentials with an explicit user name and password held in a public field. They can be
 * displayed but not stored: CanSave is false, and both Pack and Unpack throw
 * NotSupportedException.
 */
using System;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.ProxyConfig;

namespace MelmeLin.Client.UI.Extensibility
{
	public class SelectedDomainPasswordCredentials : SelectedCredentials
	{
		public DomainPasswordCredentials PasswordCredentials;
		
		public override EClientCredentialType CredentialType
		{
			get
			{
				return EClientCredentialType.Domain;
			}
		}

		/// <summary>
		/// The password is left out; a null PasswordCredentials field makes this throw
		/// NullReferenceException.
		/// </summary>
		public override string GetCredentialsInfo()
		{
			return string.Format(
				"Domain: {0} Login: {1}", PasswordCredentials.Domain, PasswordCredentials.UserName);
		}

		public static SelectedCredentials Unpack(string strData)
		{
			throw new NotSupportedException();
		}

		public override string Pack()
		{
			throw new NotSupportedException();
		}

		public override bool CanSave
		{
			get
			{
				return false;
			}
		}
	}
}
