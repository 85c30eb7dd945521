/*
 * Carries an authenticator byte array together with the name of its provider.
 */
using System;

namespace MelmeLin.Common.Tokens.Authentication
{
	[Serializable]
	public class StsAuthenticatorInfo {

		public byte[] Authenticator { get; set; }

		public string Provider { get; set; }	
	}
}
