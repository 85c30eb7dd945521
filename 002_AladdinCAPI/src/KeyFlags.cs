/*
 * Bit flags for key options, combined by bitwise OR. None is the empty set, with no bit set.
 */
using System;

///////////////////////////////////////////////////////////////////////////
// Enum KeyFlags
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI
{
/// <summary>
/// With [Flags], a combination such as Exportable | LocalMachine (0x05) prints as its member names.
/// </summary>
[Flags]
public enum KeyFlags : int
{
	None         = 0x00,
	Exportable   = 0x01,
	SignPin      = 0x02,
	LocalMachine = 0x04,
}
}
