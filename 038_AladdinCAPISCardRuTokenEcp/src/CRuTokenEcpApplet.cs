/*
 * Describes a token applet with three services, an info service, a PKCS#11 authentication service
 * and a format service, each created on request by type. Whether the services are offered depends
 * on checkEnviroment, which tries to construct the PKCS#11 module and turns any exception into a
 * load-failure issue. AvailableServices returns an empty array whenever that issue list is
 * non-empty. GetAppletService builds new info and format services on every call, but caches the
 * authentication service in m_auth_service and reuses it. The info service receives whatever value
 * m_auth_service holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.RuToken;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.RuTokenEcp.Localization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.RuTokenEcp
{
    public class CRuTokenEcpApplet : CBaseRtApplet
    {
        [PublicAspect]
        public CRuTokenEcpApplet(IEnvironment environment)
            : base(environment)
        {
        }

        [PublicAspect]
        public CRuTokenEcpApplet(IEnvironment environment, IReaderSession reader_session)
            : base(environment, reader_session)
        {
        }

        /*Overrides*/
        public override Guid Id
        {
            get
            {
                // A new Guid is built from the same constant on each read, so every instance
                // reports the same Id.
                return new Guid("62FCB7BC-C125-4488-B409-0F21D18848C6");
            }
        }

        public override string DisplayName(CultureInfo culture)
        {
            return m_config_token_applet.DisplayName;
        }

        [PublicAspect]
        public override FormatParams GetFormatParams()
        {
            return new CRuTokenEcpFormatParams();
        }

        [PublicAspect]
        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            List<EnviromentIssue> items = new List<EnviromentIssue>();
            try
            {
                // The module is constructed only to see whether it loads and is then discarded,
                // and any exception becomes an issue instead of propagating.
                CRtPkcs11EcpModule c_test_load = new CRtPkcs11EcpModule();
            }
            catch (Exception ex)
            {
                items.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, string.Format("Failed to load required PKCS11 module, error: {0}", ex.Message)));
            }
            return items;
        }

        public override IAppletServiceDescription[] AvailableServices
        {
            get 
            {
                // Every read of this property runs the environment check again, and with it
                // another attempt to load the module.
                if (checkEnviroment().Count() == 0)
                {
                    return CAppletServiceCreator.CreateAvailables(
                        typeof(CRuTokenEcpInfo),
                        typeof(CRtPkcs11EcpAuth),
                        typeof(CRuTokenEcpFormat));
                }
                else
                {
                    return new IAppletServiceDescription[] { };
                }
            }
        }

        public override IAppletDescription Description
        {
            // The applet serves as its own description.
            get { return this; }
        }

        [PublicAspect]
        public override IAppletService GetAppletService(Type svcType)
        {
            IAppletService retval = null;
            m_logger.DebugFormat("Service with type '{0}' requested", svcType.Name);

            // Types are compared exactly, so a derived or unrelated svcType matches no branch and
            // the method returns null.
            if (typeof(IAppletInfo) == svcType)
            {
                retval = new CRuTokenEcpInfo(m_reader_session, m_auth_service);
            }
            else if (typeof(IAppletFormat) == svcType)
            {
                retval = new CRuTokenEcpFormat(m_reader_session, m_Environment);
            }
            else if (typeof(CPkcs11Auth) == svcType || typeof(IAppletAuth) == svcType)
            {
                // If the stored session is not a ReaderSession, including when it is null, an
                // exception is thrown before any service is created or cached.
                ReaderSession sess = m_reader_session as ReaderSession;
                if (sess == null)
                {
                    throw new Exception(Message.E_READER_SESSION_IS_NOT_DEFINED);
                }

                // An existing service is reused only if its runtime type is exactly
                // CRtPkcs11EcpAuth; otherwise a new one replaces it and is kept for later calls
                // and later info services.
                if (m_auth_service == null || m_auth_service.GetType() != typeof(CRtPkcs11EcpAuth))
                {
                    m_auth_service = new CRtPkcs11EcpAuth(m_reader_session as ReaderSession);
                }
                retval = m_auth_service;
            }
            return retval;
        }
    }
}
