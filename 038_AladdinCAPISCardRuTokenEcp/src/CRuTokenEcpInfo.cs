/*
 * Provides the RuToken ECP key-container information service by handing a new CRtPkcs11EcpModule
 * to the shared CBaseRtPkcs11Info base, which does the rest.
 */
using System.Globalization;


using Aladdin.Logging;
using Aladdin.CAPI.SCard.RuToken;

namespace Aladdin.CAPI.SCard.RuTokenEcp
{ 
    ////////////////////////////////////////////////////////////////////////////
    // Сервис получения информации о ключевом контейнере

    internal class CRuTokenEcpInfo : CBaseRtPkcs11Info
    {
        // конструкторы
        [PublicAspect]
        public CRuTokenEcpInfo() : base(new CRtPkcs11EcpModule()) {}
        /// <summary>
        /// Both constructors build their own module object; this one also passes the reader session
        /// and authentication service straight to the base.
        /// </summary>
        [PublicAspect]
        public CRuTokenEcpInfo(IReaderSession reader_session, IAppletAuth auth_service) : 
            base(new CRtPkcs11EcpModule(), reader_session, auth_service) {}

        // отображаемое имя
        public override string DisplayName(CultureInfo culture)
        {
            return "RuToken ECP PKCS11 info service";
        }

        // описание сервиса
        public override IAppletServiceDescription Description { get { return this; } }
    }
}
