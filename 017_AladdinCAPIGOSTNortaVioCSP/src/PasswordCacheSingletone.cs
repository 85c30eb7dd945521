/*
 * Exposes one shared PasswordCache, created during type initialization and returned by Instance(),
 * for stores that must share cached passwords.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{    
    public class PasswordCacheSingletone : Aladdin.CAPI.CSP.PasswordCache
    {
        public static PasswordCacheSingletone Instance()
        {
            return m_Instance;
        }
        public PasswordCacheSingletone()
        { }

        protected static PasswordCacheSingletone m_Instance = new PasswordCacheSingletone();
    }//class
}//namespace
