/*
 * Provides a PKCS#11 authentication service by passing the base authentication class a newly
 * created CRtPkcs11EcpModule, either on its own or together with a reader session.
 */
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.RuToken;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.RuTokenEcp
{
    public class CRtPkcs11EcpAuth : CBaseRtPkcs11Auth
    {
        [PublicAspect]
        public CRtPkcs11EcpAuth()
            : base(
            new CRtPkcs11EcpModule())
        {
        }

        [PublicAspect]
        public CRtPkcs11EcpAuth(ReaderSession reader_session)
            : base(
            new CRtPkcs11EcpModule(), reader_session)
        {
        }

        /// <summary>
        /// The culture argument is ignored, so every culture gets the same fixed string.
        /// </summary>
        public override string DisplayName(System.Globalization.CultureInfo culture)
        {
            return "Rutoken ECP PKCS11 authentication service";
        }
    }
}
