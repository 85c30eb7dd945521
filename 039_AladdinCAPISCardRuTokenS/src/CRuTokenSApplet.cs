/*
 * Registers the applet for one token model: a provider offers the applet for matching readers, and
 * the applet exposes info, format and authentication services over the PKCS#11 module. Whether the
 * environment is usable is decided by trying to load that module; a failure makes the applet list
 * no services. The auth service is created on first request and then shared, and the info service
 * receives whatever auth service exists when it is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.RuToken;
using Aladdin.Logging;
#pragma warning disable 1591
namespace Aladdin.CAPI.SCard.RuTokenS
{
    [PublicAspect("Debug")]
    public class CRuTokenSProvider : CBaseRtProvider
    {
        public CRuTokenSProvider(IEnvironment environment) : base(environment) {}
        public override IAppletDescription[] SupportedApplets
        {
            // A new applet without a reader session is created on each access, for description
            // only.
            get { return new IAppletDescription[] { new CRuTokenSApplet(m_environment) }; }
        }
        public override IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            // The applet is offered only when the reader name contains the expected substring;
            // other readers get an empty array.
            if (readerSession.Reader.Name.Contains("Belromex Rutoken S"))
                return new IApplet[] { new CRuTokenSApplet(m_environment, readerSession) };
            return new IApplet[] { };
        }
    }

    [PublicAspect("Debug")]
    public class CRuTokenSApplet : CBaseRtApplet
    {
        public CRuTokenSApplet(IEnvironment environment) : base(environment) {}
        public CRuTokenSApplet(IEnvironment environment, IReaderSession reader_session)
            : base(environment, reader_session) {}
        // идентификатор аплета в конфигурации среды (Env.TAL.config)
        public override Guid Id { get { return new Guid("3C8E1A52-5E0B-4E2B-9B1D-6F2A4C7D8E15"); } }
        /// <summary>
        /// The display name comes from the applet's configuration entry, not from code.
        /// </summary>
        public override string DisplayName(CultureInfo culture) { return m_config_token_applet.DisplayName; }
        public override FormatParams GetFormatParams() { return new CRuTokenSFormatParams(); }
        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            List<EnviromentIssue> items = new List<EnviromentIssue>();
            // The module object is created only to test that the library loads, and is then
            // discarded.
            try { new CRtPkcs11Module(); }
            catch (Exception ex)
            {
                // A load failure is recorded as an issue instead of thrown, so callers can show
                // the reason.
                items.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, string.Format("Failed to load required PKCS11 module, error: {0}", ex.Message)));
            }
            // An empty list means the environment is usable.
            return items;
        }
        public override IAppletServiceDescription[] AvailableServices
        {
            get
            {
                // With any environment issue no services are advertised.
                if (checkEnviroment().Count() != 0) return new IAppletServiceDescription[] { };
                return CAppletServiceCreator.CreateAvailables(
                    typeof(CRuTokenSInfo), typeof(CRtPkcs11Auth), typeof(CRuTokenSFormat));
            }
        }
        public override IAppletDescription Description { get { return this; } }
        public override IAppletService GetAppletService(Type svcType)
        {
            // A new info service is built on each call and gets m_auth_service as it is at that
            // moment. If auth has not been requested yet, that value is null and label writing
            // will throw.
            if (typeof(IAppletInfo) == svcType) return new CRuTokenSInfo(m_reader_session, m_auth_service);
            // A new format service is built on each call.
            if (typeof(IAppletFormat) == svcType) return new CRuTokenSFormat(m_reader_session, m_Environment);
            // Both type keys return the same cached auth instance.
            if (typeof(CPkcs11Auth) == svcType || typeof(IAppletAuth) == svcType)
            {
                ReaderSession sess = m_reader_session as ReaderSession;
                // PKCS#11 authentication needs a concrete ReaderSession; anything else is
                // rejected.
                if (sess == null) throw new Exception(Aladdin.CAPI.SCard.Localization.CommonMessage.E_READER_SESSION_IS_NOT_DEFINED);
                if (m_auth_service == null) m_auth_service = new CRtPkcs11Auth(sess);
                return m_auth_service;
            }
            // Unsupported service types give null.
            return null;
        }
    }

    [PublicAspect("Debug")]
    public class CRtPkcs11Auth : CBaseRtPkcs11Auth
    {
        /// <summary>
        /// Each constructor creates its own module instance.
        /// </summary>
        public CRtPkcs11Auth() : base(new CRtPkcs11Module()) {}
        public CRtPkcs11Auth(ReaderSession reader_session) : base(new CRtPkcs11Module(), reader_session) {}
        public override string DisplayName(CultureInfo culture) { return "Rutoken S PKCS11 authentication service"; }
    }
}
