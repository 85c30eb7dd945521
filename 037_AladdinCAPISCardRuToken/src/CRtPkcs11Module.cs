/*
 * Binds the shared token-handling methods to the native library rtPKCS11.dll.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.RuToken
{
    ///////////////////////////////////////////////////////////////////////////
    // Класс библиотеки работы с токенами по интерфейсу PKCS11
    ///////////////////////////////////////////////////////////////////////////
    public class CRtPkcs11Module : CBaseRtPkcs11Module
    {
        /// <summary>
        /// The file name goes to the base constructor, which passes it on as the module name.
        /// </summary>
        [DebugAspect]
        public CRtPkcs11Module()
			: base("rtPKCS11.dll")
        {            
        }
    }
}
