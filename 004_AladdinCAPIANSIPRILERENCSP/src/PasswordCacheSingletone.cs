/*
 * Holds one process-wide password cache, created when the type initializes and returned by
 * Instance. The public constructor still permits other instances.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.PRILEREN.CSP
{
	public class PasswordCacheSingletone : PasswordCache
	{
		public static PasswordCacheSingletone Instance()
		{
			return m_Instance;
		}

		public PasswordCacheSingletone()
			: base() {}

		protected static PasswordCacheSingletone m_Instance = new PasswordCacheSingletone();
	}
}
