/*
 * After a password is entered, runs the shared function with it and caches that password only if
 * the function does not throw.
 */
using Aladdin.CAPI;

namespace Aladdin.CAPI.CSP
{
	///////////////////////////////////////////////////////////////////////////
	// вызвать функцию ввода пароля

	internal class PwdFunc
	{
	/// <summary>
	/// These static fields are shared by all callers and must be set before PasswordFunction is
	/// called.
	/// </summary>
	public static PasswordCache	  ms_PasswordCache;
	public static PasswordProviderStore ms_store;
	public static ContainerInfo   ms_info;
	public static PasswordFunction ms_function;
	public static object PasswordFunction(string pswd)
		{
		object res = ms_function(pswd);
		ms_PasswordCache.SetPassword(ms_store, ms_info, pswd);
		return res;
		}
	};
}
