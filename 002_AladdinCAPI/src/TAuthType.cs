/*
 * Authentication roles as plain sequential codes, not flags. So Both has its own value 5, while
 * User | Admin would give 3, which is PUK.
 */
using System;

///////////////////////////////////////////////////////////////////////////
// Enum TAuthType
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI
{
public enum TAuthType : int
{
	NotDefined = 0x0000,
	User       = 0x0001,
	Admin      = 0x0002,
	PUK        = 0x0003,
	DSPIN      = 0x0004,
	// пользователь и администратор; сервисный пользователь
	Both       = 0x0005,
	Maintenance = 0x0006
}
}
