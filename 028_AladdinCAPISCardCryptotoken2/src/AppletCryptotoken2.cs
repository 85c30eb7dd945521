/*
 * Represents the GOST2-model smart card applet to the service framework: it reports a fixed
 * identity and a configured display name, checks that the PKCS#11 module can load, and hands out
 * info, format and authentication services on request. Service availability depends on
 * checkEnviroment, which runs again on every read of AvailableServices. The authentication service
 * is created lazily and cached in m_AuthService. The info service receives whatever is cached at
 * that moment, so requesting the auth service first lets info share the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using log4net;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    public class AppletCryptotoken2 : JcApplet
    {
        #region protected fields
        /// <summary>
        /// Authentication service cached across GetAppletService calls; stays null until an auth
        /// service type is first requested.
        /// </summary>
        protected IAppletAuth m_AuthService;
        #endregion protected fields

        #region ctor
        /// <summary>
        /// Builds an applet with no reader session, as ProviderCryptotoken2.SupportedApplets does
        /// when it only lists the applet.
        /// </summary>
        public AppletCryptotoken2(IEnvironment environment)
            : base(environment)
        {
            m_Logger.Debug("ctor AppletCryptotoken2(ITokenEnvironment environment)");
        }

        /// <summary>
        /// Binds the applet to a concrete reader session and the GOST2 model; ProviderCryptotoken2
        /// uses this once the model's slot is found on the reader.
        /// </summary>
        public AppletCryptotoken2(IEnvironment environment, IReaderSession readerSession)
            : base(environment, readerSession, JcAppletEnum.modelGost2)
        {
            m_Logger.Debug("ctor AppletCryptotoken2(ITokenEnvironment environment, IReaderSession readerSession)");
        } 
        #endregion ctor

        public override IAppletDescription Description
        {
            // The applet object itself implements the description interface, so no separate
            // description object is built.
            get { return this; }
        }

        public override Guid Id
        {
            get { return Guid.Parse("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD"); }
        }

        /// <summary>
        /// Returns applet display name
        /// </summary>
        public override string DisplayName(System.Globalization.CultureInfo culture)
        {
            // The culture argument is ignored; the name always comes from the applet
            // configuration.
            return this.m_ConfigTokenApplet.DisplayName;
        }

        public override FormatParams GetFormatParams()
        {
            // A fresh parameter set with default values is returned on each call, so a caller's
            // edits do not carry over to later calls.
            FormatParamsCryptotoken2 fParams = new FormatParamsCryptotoken2();
            return fParams;
        }

        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            m_Logger.Debug("AppletCryptotoken2.checkEnviroment()");
            List<EnviromentIssue> issues = new List<EnviromentIssue>();
            /// try to load PKCS11 library
            try
            {
                // Constructing and disposing a module is the whole check: if construction
                // succeeds, the PKCS#11 library loaded, and nothing is kept.
                using (JcModule jcModule = new JcModule()) { }
            }
            catch (Exception ex)
            {
                // A load failure is recorded as an issue instead of thrown, so an empty list means
                // the environment is usable.
                issues.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, String.Format("Failed to load required PKCS11 module, error: {0}", ex.Message)));
            }
            return issues;
        }

        public override IAppletServiceDescription[] AvailableServices
        {
            get
            {
                m_Logger.Debug("AppletCryptotoken2.AvailableServices");
                // Any single issue hides every service, and this repeats the module load test each
                // time the property is read.
                if (checkEnviroment().Count() == 0)
                {
                    return CAppletServiceCreator.CreateAvailables(new Type[] {      
                                                                typeof(JcPkcs11InfoService)
                                                                ,typeof(FormatCyptotoken2)
                                                                ,typeof(AuthCryptotoken2)
                                                                ,typeof(InfoCryptotoken2)});
                }
                else
                    return new IAppletServiceDescription[0];
            }
        }

        public override IAppletService GetAppletService(Type serviceType)
        {
            m_Logger.Debug("AppletCryptotoken2.GetAppletService(...)");
            IAppletService appletService = null; ;
            /// info service 
            if (typeof(JcPkcs11InfoService) == serviceType || typeof(IAppletInfo) == serviceType || typeof(IAuthenticatorInfo) == serviceType)
            {
                m_Logger.Info("IAppletInfo requested");
                // Three requested types map to the same info service; it gets the currently cached
                // auth service, which is null if auth was never requested, plus the slot from the
                // base class.
                appletService = new InfoCryptotoken2(m_ReaderSession.Reader.Name, this.m_AuthService, base.Slot);
            }
            else if (typeof(IAppletFormat) == serviceType)
            {
                m_Logger.Info("IAppletFormat requested");
                // A new format service is created on every request and keeps no state from earlier
                // calls.
                appletService = new FormatCyptotoken2(this.m_ReaderSession, this.m_Environment);
            }
            else if (typeof(CPkcs11Auth) == serviceType || typeof(IAppletAuth) == serviceType)
            {
                m_Logger.Info("CPkcs11Auth requested");

                // The auth service needs the concrete ReaderSession type; any other session
                // implementation ends here with an exception.
                var readerSession = m_ReaderSession as ReaderSession;
                if (readerSession == null)
                {
                    throw new Exception(CommonMessage.E_READER_SESSION_IS_NOT_DEFINED);
                }

                // Reusing the cached instance keeps one login state for all callers; a new one is
                // built only when none is cached or the cached object has another runtime type.
                if ((m_AuthService == null) || (m_AuthService.GetType() != typeof(AuthCryptotoken2)))
                {
                    m_AuthService = new AuthCryptotoken2(m_ReaderSession as ReaderSession);
                }
                appletService = m_AuthService;
            }

            // Unrecognized service types fall through every branch and return null rather than
            // throwing.
            return appletService;
        }

        public virtual uint MinOperationAllowebleMemorySpace
        {
            get { return this.m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value; }
        }
    }
}
