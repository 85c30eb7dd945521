using System.Security.Cryptography.X509Certificates;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.RuToken
{
    ////////////////////////////////////////////////////////////////////////////
    // Модуль ECP устройства RuToken
    [DebugAspect]
    public class CRtPkcs11EcpModule : CBaseRtPkcs11Module
    {
        // конструктор
        public CRtPkcs11EcpModule() : base("rtPKCS11ECP.dll") {}

    } // Aladdin.CAPI.SCard.RuToken.CRtPkcs11EcpModule
}
