/*
 * Exposes the Rutoken S PKCS#11 initialization service by passing a new CRtPkcs11Module, and
 * optionally a reader session and environment, to the shared base format.
 */
using Aladdin.CAPI.SCard.RuToken;
using Aladdin.Logging;
#pragma warning disable 1591
namespace Aladdin.CAPI.SCard.RuTokenS
{
    [PublicAspect("Debug")]
    class CRuTokenSFormat : CBaseRtPkcs11Format
    {
        public CRuTokenSFormat() : base(new CRtPkcs11Module()) { }
        public CRuTokenSFormat(IReaderSession reader_session, IEnvironment environment): 
            base(new CRtPkcs11Module(), reader_session, environment)
        {
        }
        public override string DisplayName(System.Globalization.CultureInfo culture)
        { return "Rutoken S PKCS11 initialization service"; }
        /// <summary>
        /// The object acts as its own description.
        /// </summary>
        public override IAppletServiceDescription Description { get { return this; } }
    }
}
