using System;
using Aladdin.CAPI.AppConfig.Localization;
using Aladdin.Logging;

namespace Aladdin.CAPI.AppConfig
{
/////////////////////////////////////////////////////////////////////////////
// Exceptions

// Handles client's situation when specified configuration file(section) not found.
public class ConfFileOrSectionNotFoundException : Exception
{
	/// <summary>
	/// Takes no arguments, so the message never names the missing file or section; callers must log
	/// that context themselves before throwing.
	/// </summary>
	[DebugAspect]
	public ConfFileOrSectionNotFoundException()
		: base(Localization.Message.E_NO_CONF_FILE_OR_SECTION_FOUND)
	{}
}

/////////////////////////////////////////////////////////////////////////////
} // Aladdin.CAPI.AppConfig
