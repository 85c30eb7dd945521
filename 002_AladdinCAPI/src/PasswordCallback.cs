/*
 * A PasswordCallback receives container info and a PasswordFunction to which it can pass a
 * candidate password. Both delegates return object.
 */
using System.Security;
using System.Security.Cryptography;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Аутентификация по паролю
///////////////////////////////////////////////////////////////////////////
public delegate object PasswordCallback(
	ContainerInfo info, PasswordFunction function);
	
/// <summary>
/// The password is passed as a plain string.
/// </summary>
public delegate object PasswordFunction(string password);
}
