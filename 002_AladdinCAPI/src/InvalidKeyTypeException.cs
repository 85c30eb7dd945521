/*
 * Signals a key of the wrong type; as a CryptographicException subclass, it is caught by handlers
 * for that base type.
 */
using System;
using Aladdin.CAPI.Localization;
using PostSharp.Aspects;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	// Invalid key type exception
	public class InvalidKeyTypeException : CryptographicException
	{
		// Constructor
		
		public InvalidKeyTypeException(string message, Exception exception) : base(message, exception) {}
		public InvalidKeyTypeException(string message) : base(message) {}
		/// <summary>
		/// Constructors without a message fall back to the localized E_INVALID_KEY_TYPE text.
		/// </summary>
		public InvalidKeyTypeException(Exception exception) : base(
			Localization.Message.E_INVALID_KEY_TYPE, exception) {}
		public InvalidKeyTypeException() : base(Localization.Message.E_INVALID_KEY_TYPE) {}
	}
}
