/*
 * Describes one card applet and builds its services on request. GetAppletService maps a requested
 * service type to a concrete service, hands unknown types to JcApplet, and caches each non-null
 * result per requested type, so later requests for the same type get the same instance. An
 * instance made with only an environment serves as a description, as the provider's
 * SupportedApplets uses it. Services that need the card sender or reader session come only from an
 * instance made with both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using log4net;
using System.Globalization;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    /// <summary>
    /// Класс сервиса поддержки апплета Cryptotoken
    /// </summary>
    class CAppCryptotoken : JcApplet
    {
        /// <summary>
        /// Keyed by the exact requested Type, so IAppletInfo and JcPkcs11InfoService are cached
        /// apart and each gets its own info object.
        /// </summary>
        Hashtable m_Services;
        /// <summary>
        /// Stays null when the environment-only constructor is used.
        /// </summary>
        CardSenderHolder m_CardSender;
        #region IAppletDescription members

        /// <summary>
        /// Binds the applet to a card in a reader and fixes the model to modelGost for JcApplet.
        /// </summary>
        public CAppCryptotoken(IEnvironment environment, CardSenderHolder cardSender, IReaderSession session)
            : base(environment, session, JcAppletEnum.modelGost)
        {
            m_CardSender = cardSender;
            m_Services = new Hashtable();
        }

        /// <summary>
        /// Description-only instance: the card sender stays null, so the services built from it
        /// have no card to talk to.
        /// </summary>
        public CAppCryptotoken(IEnvironment environment) : base(environment)
        {
            m_Services = new Hashtable();
        }

        #region IAppletDescription members

        /// <summary>
        /// Идентификатор апплета
        /// </summary>
        public override Guid Id
        {
            get
            {
                // A fixed value, so every call returns an equal Guid.
                Guid retVal = new Guid("DBBF8885-DBD3-416E-A112-39108869BF0E");
                return retVal;
            }
        }

        /// <summary>
        /// Имя апплета.
        /// </summary>
        /// <param name="culture">Параметр, определяющий язык.</param>
        public override String DisplayName(CultureInfo culture)
        {
            m_Logger.Info("DisplayName");
            return m_ConfigTokenApplet.DisplayName;
        }

        public override IAppletServiceDescription[] AvailableServices
        {
            get
            {
                m_Logger.Info("CAppCryptotoken.AvailableServices");
                // The advertised list; types with no branch of their own in GetAppletService, such
                // as CFileSystem and CSlAuthenticatorsService, are built by JcApplet.
                Type[] types = { typeof(CFileSystem),
                                 typeof(CryptotokenInfo),
                                 typeof(CAppletFormatCryptotoken),
                                 typeof(CryptotokenPkcs11Auth),
                                 typeof(CTokenPinAuth),
                                 typeof(CSlAuthenticatorsService)
                               };
                return CAppletServiceCreator.CreateAvailables(types);
            }
        }

        public override IAppletDescription Description
        {
            get
            {
                m_Logger.Info("Description");
                // The applet acts as its own description.
                return this;
            }
        }

        public override FormatParams GetFormatParams()
        {
            m_Logger.Info("GetFormatParams");
            // A new set holding the defaults on each call, so changes one caller makes don't show
            // in the next call's set.
            return new FormatParamsCryptotoken();
        }

        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            m_Logger.Info("checkEnviroment");
            // Always empty: no environment issues are reported.
            return new List<EnviromentIssue>();
        }

        /// <summary>
        /// Services of the applet on the reader's card, made once each: info, authentication and
        /// format through PKCS#11 over the applet's card sender, APDU PIN authentication; the
        /// other listed services as JcApplet makes them.
        /// </summary>
        public override IAppletService GetAppletService(Type serviceType)
        {
            m_Logger.Info("GetAppletService");
            if (m_Services.ContainsKey(serviceType)) return (IAppletService)m_Services[serviceType];

            IAppletService service;
            if (typeof(IAppletInfo) == serviceType || typeof(JcPkcs11InfoService) == serviceType)
                service = new CryptotokenInfo(m_ReaderSession.Reader.Name, Slot);
            else if (typeof(IAppletFormat) == serviceType)
                service = new CAppletFormatCryptotoken(m_CardSender, m_ReaderSession);
            else if (typeof(IAppletAuth) == serviceType || typeof(CPkcs11Auth) == serviceType)
                service = new CryptotokenPkcs11Auth((ReaderSession)m_CardSender);
            else if (typeof(CTokenPinAuth) == serviceType)
                service = new CTokenPinAuth(m_CardSender, this, m_ConfigTokenApplet);
            else
                service = base.GetAppletService(serviceType);

            // Null results are not cached, so a later request for that type asks JcApplet again.
            if (service != null) m_Services[serviceType] = service;
            return service;
        }

        public override UInt32 MinOperationAllowebleMemorySpace
        {
            // Read from the applet config's limits under this key on every access.
            get { return this.m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value; ; }
        }

        #endregion IAppletDescription members
        #endregion IAppletDescription members
    }
}
