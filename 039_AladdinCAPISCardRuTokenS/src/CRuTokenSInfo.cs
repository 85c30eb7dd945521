/*
 * Supplies the Rutoken S PKCS#11 info service on top of the shared base class, handing it a new
 * CRtPkcs11Module and trimming the hardware identifier the base reports.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using Aladdin.Logging;
using Aladdin.CAPI.SCard.RuToken;
#pragma warning disable 1591
namespace Aladdin.CAPI.SCard.RuTokenS
{
    [PublicAspect("Debug")]
    class CRuTokenSInfo : CBaseRtPkcs11Info
    {
        public CRuTokenSInfo() : base(new CRtPkcs11Module()) {}
        public CRuTokenSInfo(IReaderSession reader_session, IAppletAuth auth_service):
            base(new CRtPkcs11Module(), reader_session, auth_service)
        {
        }
        public override string DisplayName(CultureInfo culture)
        { return "RuToken S PKCS11 info service"; }
        public override IAppletServiceDescription Description { get { return this; } }
        public override string hardwareId() 
        {
            string id = base.hardwareId();
            if (!string.IsNullOrEmpty(id))
            {
                // Only a trailing run of eight zero characters is dropped, so "1234ABCD00000000"
                // becomes "1234ABCD"; null or empty ids skip this and pass through unchanged.
                if (id.EndsWith("00000000"))
                {
                    id = id.Substring(0, id.Length - 8);
                }
            }
            return id;
        }
    }
}
