/*
 * Signals an invalid signature; it derives directly from CryptographicException, not from the key
 * exception types.
 */
using System;
using Aladdin.CAPI.Localization;
using PostSharp.Aspects;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	// Invalid signature exception
	public class InvalidSignatureException : CryptographicException
	{
		// Constructor
		
		public InvalidSignatureException(string message,
			Exception exception) : base(message, exception) {}
		public InvalidSignatureException(string message) : base(message) {}
		/// <summary>
		/// Without a message, the localized E_INVALID_SIGNATURE text is used, and any cause becomes
		/// the inner exception.
		/// </summary>
		public InvalidSignatureException(Exception exception) :
			base(Localization.Message.E_INVALID_SIGNATURE, exception) {}
		public InvalidSignatureException() :
			base(Localization.Message.E_INVALID_SIGNATURE) {}
	}
}
