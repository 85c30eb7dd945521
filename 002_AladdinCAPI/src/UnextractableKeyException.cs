/*
 * Signals a key that cannot be extracted, as a special case of InvalidKeyTypeException, so
 * handlers for invalid key types catch it too.
 */
using System;
using Aladdin.CAPI.Localization;
using PostSharp.Aspects;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	// Unextractable key exception
	public class UnextractableKeyException : InvalidKeyTypeException
	{
		// Constructor
		
		public UnextractableKeyException(string
			message, Exception exception) : base(message, exception) {}
		public UnextractableKeyException(string message) : base(message) {}
		/// <summary>
		/// These constructors pass E_UNEXTRACTABLE_KEY explicitly, so the base class's
		/// E_INVALID_KEY_TYPE default does not apply.
		/// </summary>
		public UnextractableKeyException(
			Exception exception) : base(Localization.Message.E_UNEXTRACTABLE_KEY, exception)
			{}
		public UnextractableKeyException() : base(Localization.Message.E_UNEXTRACTABLE_KEY)
			{}
	}
}
