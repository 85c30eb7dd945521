/*
 * Keeps one shared password cache, created by the static constructor before first use and returned
 * by Instance(); all caching comes from the inherited base class.
 */
using Microsoft.Win32;

using Aladdin.CAPI.SCard;

using PostSharp.Aspects;

using Aladdin.Logging;

using Aladdin.ASN1;

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
    /////////////////////////////////////////////////////////////////////////
    // Кэш паролей

    public class SmartCardStoreCacheSingletone : Aladdin.CAPI.CSP.PasswordCache
    {
        protected static SmartCardStoreCacheSingletone m_Instance;

        /// <summary>
        /// The static constructor fills m_Instance before this first runs, so callers get the same
        /// object each time.
        /// </summary>
        public static SmartCardStoreCacheSingletone Instance() { return m_Instance; }

        // Конструктор
        static SmartCardStoreCacheSingletone() { m_Instance = new SmartCardStoreCacheSingletone(); }

        public SmartCardStoreCacheSingletone()
        {
        }
    }
}
