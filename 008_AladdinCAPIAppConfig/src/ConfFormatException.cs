/*
 * Reports a failure while applying XML configuration data, pairing a localized message with the
 * exception that caused it.
 */
using System;
using Aladdin.CAPI.AppConfig.Localization;
using Aladdin.Logging;

namespace Aladdin.CAPI.AppConfig
{
/////////////////////////////////////////////////////////////////////////////
// Exceptions

// Handles client's error during XML data applying.
public class ConfFormatException : Exception
{
	/// <summary>
	/// The caught exception becomes InnerException, so its message and stack trace stay reachable
	/// from this wrapper.
	/// </summary>
	[DebugAspect]
	public ConfFormatException(Exception exc)
		: base(Localization.Message.E_APP_CONF_FORMAT, exc)
	{}
};

/////////////////////////////////////////////////////////////////////////////
} // Aladdin.CAPI.AppConfig
