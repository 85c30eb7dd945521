/*
 * Contract for a helper that authenticates to a token and runs actions under that authentication.
 * It is set up through its properties: allowed fingers, auth factor, biometric form factory, lock
 * type, whether a dialog must be shown, and a lookup for applet usage. It then runs actions
 * against a token or crypto service, handles authentication callbacks and returns the stored
 * credentials for a token.
 */
using System;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.CryptoCore.UI;

namespace MelmeLin.Common.UI
{
	public interface ITokenAuthHelper
	{
		EFinger[] AllowedFingers { get; set; }
		AuthFactorType AuthType { get; set; }
		BioFormFactory FormFactory { get; set; }
		TokenControlLockType ControlLockType { get; set; }
		bool MustShowDialog { get; set; }
		/// <summary>
		/// SetLabelHandler assigns a lambda over a token id and an applet id that returns a fixed
		/// usage string.
		/// </summary>
		Func<string, string, string> GetAppletUsage { get; set; }
		TokenCredentials GetStoredCredentials(string tokenId);
		IAuthResult OnAuthHandler(string readerName, ITokenSession session, string appletId,
			IAuthenticator authenticator);
		void RunWithAuth(ITokenService service, Action action);
		void RunWithAuth(ICryptoService service, Action action);
		void Dispose();
	}

	/// <summary>
	/// Lists the kinds of control lock a token helper can apply.
	/// </summary>
	public enum TokenControlLockType
	{
		None,
		Full,
		Bio,
		Pin,
	}
}
