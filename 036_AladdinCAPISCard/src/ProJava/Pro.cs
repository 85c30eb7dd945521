/*
 * Holds a second applet description, CAppProJava, with the same environment probing as CAppPro,
 * two info services that send label writes through a separate PKCS#11 info service, and the
 * provider that lists both applet descriptions. CAppProJava uses UseSafeNet to choose both the
 * format service type in AvailableServices and the module class in GetPKCS11Module.
 * checkEnviroment therefore has to run before those members if its result is to count.
 * CAppProvider builds fresh descriptions on each request without a card sender, so for those
 * instances UseSafeNet reflects only the stored flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.PKCS11;
using System.Collections;
using Aladdin.CAPI.SCard.PCSC;

/// <summary>
/// Keeps the base info behaviour but redirects label writes to the injected pkcs11InfoService.
/// </summary>
internal class ProPkcs11Info : Aladdin.CAPI.SCard.Pro.CProInfo
{
    IAppletInfo m_pkcs11InfoService;
    ReaderSession m_readerSession;

    public ProPkcs11Info(IApplet relatedApplet, CardSenderHolder scard, UInt16 appletId, IAppletInfo pkcs11InfoService)
        :base(relatedApplet, scard, appletId)
    {
        m_pkcs11InfoService = pkcs11InfoService;
        // The card sender holder must be a ReaderSession or construction fails with
        // InvalidCastException.
        m_readerSession = (ReaderSession)scard;
    }

    public override void label(byte[] label)
    {
        // Writing the label goes through the PKCS#11 library, so it is refused while the reader
        // session reports a lock rather than contending for the card.
        if (m_readerSession.IsLocked())
        {
            throw new Exception("Unable to call PKCS11 library with locked context");
        }

        // The label bytes are passed on unchanged, and the base class label is not called.
        m_pkcs11InfoService.label(label);
    }
}

namespace Aladdin.CAPI.SCard.ProJava
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using log4net;
    using Aladdin.CAPI;
    using Aladdin.CAPI.Environment;
    using Aladdin.CAPI.SCard.ApduServices;
    using Aladdin.CAPI.SCard.Pro;

    partial class CAppProJava : IApplet, IAppletDescription
    {
        /// <summary>
        /// Created empty in both constructors and not read in this class.
        /// </summary>
        Hashtable m_services;
        private log4net.ILog _log;
        private string[] _providersSupported;
        private CardSenderHolder m_cardSender;
        private IReaderSession m_session;
        private IAppletAuth m_authService;
        private ConfigTokenApplet m_ConfigTokenApplet;
        private bool _useSafeNet;
        private bool _checkedEnviroment;

        public CAppProJava(ITokenEnvironment environment, CardSenderHolder cardSender, IReaderSession session)
        {
            m_cardSender = cardSender;
            m_session = session;
            _log = log4net.LogManager.GetLogger("ServicesLogging");

            _useSafeNet = false;
            _checkedEnviroment = false;
            // Id is virtual and is read here to key both the provider list and the configuration
            // entry, so it must give the same value before and after construction.
            _providersSupported = environment.GetSupportedProvidersForApplet(Id);
            m_ConfigTokenApplet = environment.Applets[Id];
            m_services = new Hashtable();
        }

        public CAppProJava(ITokenEnvironment environment)
        {
            m_cardSender = null;
            m_session = null;
            _log = log4net.LogManager.GetLogger("ServicesLogging");

            _useSafeNet = false;
            _checkedEnviroment = false;

            _providersSupported = environment.GetSupportedProvidersForApplet(Id);
            m_ConfigTokenApplet = environment.Applets[Id];
            m_services = new Hashtable();
        }

        public bool UseSafeNet
        {
            get
            {
                // A true flag from checkEnviroment short-circuits the slot query.
                bool result = _useSafeNet;
                if (!result)
                {
                    CardSenderHolder holder = m_cardSender;
                    if (holder != null)
                    {
                        // The holder is cast to ReaderSession, which throws for any other holder
                        // type. The result is true when JcModule reports no slot for
                        // model_eTokenProJava on this reader, and a new JcModule is created on
                        // every such read.
                        return !(new PKCS11.JcModule().SlotExists(((ReaderSession)holder).Reader.Name, PKCS11.JcAppletEnum.model_eTokenProJava));
                    }
                }
                return result;
            }
        }

        public virtual Guid Id
        {
            get
            {
                Guid id = new Guid("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B");
                return id;
            }
        }

        public virtual string DisplayName(System.Globalization.CultureInfo culture)
        {
            return (m_ConfigTokenApplet.DisplayName);
        }

        public virtual Type ResponseGenerator
        {
            get
            {
                return typeof(CProResponseGenerator);
            }
        }

        public virtual FormatParams GetFormatParams()
        {
            _log.Info("GetFormatParams");
            return new CFormatParamsPRO();
        }

        public virtual IProvider[] AvailableProviders
        {
            get { return null; }
        }

        public virtual string[] SupportedProviders
        {
            get { return _providersSupported; }
        }

        public virtual IAppletServiceDescription[] AvailableServices
        {
            get
            {
                _log.Info("AvailableServices");
                // The format service differs by library: AppletFormatPro when UseSafeNet is true,
                // AppletFormatPro2 otherwise. Because UseSafeNet may query slots, the list can
                // change between calls as readers change.
                return CAppletServiceCreator.CreateAvailables(typeof(CFileSystem),
                                                              typeof(Pro.CProJavaInfo),
                                                              UseSafeNet ? typeof(AppletFormatPro)
                                                                  : typeof(AppletFormatPro2),
                                                              typeof(CProJavaAuth),
                                                              typeof(CProPkcs11Auth),
                                                              typeof(CSlAuthenticatorsService));
            }
        }

        public virtual IAppletDescription Description
        {
            get { return this; }
        }

        /// <summary>
        /// Same decision order as CAppPro: the preferred library is tried first. The non-preferred
        /// one is used if it alone loads, and PKCS11LoadFailed is added only when both fail. The
        /// returned list is empty in every other case.
        /// </summary>
        public virtual IEnumerable<EnviromentIssue> checkEnviroment()
        {
            _checkedEnviroment = true;
            _log.Info("checkEnviroment");

            List<EnviromentIssue> result = new List<EnviromentIssue>();

            bool useSafeNet = false;
            try
            {
                // The setting checked is AlwaysUseForEtokenProJava. "True" (any case) makes
                // jcPKCS11-2.dll preferred, and an uninitialisable config class leaves it false.
                if (AppConfig.Pkcs11.Pkcs11Config.Config != null)
                    useSafeNet = (AppConfig.Pkcs11.Pkcs11Config.Config.AlwaysUseForEtokenProJava.Equals("True", StringComparison.CurrentCultureIgnoreCase));
            }
            catch (TypeInitializationException ex) { }

            bool safeNetAvailable = CheckModule("etPKCS11.dll");
            if (!useSafeNet && safeNetAvailable)
            {
                _useSafeNet = true;
                return result;
            }

            bool jcAvailable = CheckModule("jcPKCS11-2.dll");
            if (useSafeNet && jcAvailable)
            {
                _useSafeNet = false;
                return result;
            }

            // Example: flag absent, etPKCS11.dll missing, jcPKCS11-2.dll present gives _useSafeNet
            // false.
            if (safeNetAvailable)
                _useSafeNet = true;
            else if (jcAvailable)
                _useSafeNet = false;
            else
            {
                result.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, string.Format("Failed to load PKCS11 module {0} or {1}",
                    "etPKCS11.dll", "jcPKCS11-2.dll")));
                return result;
            }

            return result;
        }

        public virtual uint MinOperationAllowebleMemorySpace
        {
            get { return m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value; }
        }

        /// <summary>
        /// Returns a new module on each call, chosen by the same UseSafeNet value that picks the
        /// format service, so format and module stay paired. The caller owns the returned module.
        /// </summary>
        Aladdin.CAPI.PKCS11.Module GetPKCS11Module()
        {
            if (UseSafeNet)
            {
                return new EtModule();
            }
            else
            {
                return new JcModule();
            }
        }

        /// <summary>
        /// Load-and-dispose probe: true only if constructing the module throws nothing.
        /// </summary>
        private bool CheckModule(string moduleName)
        {
            Aladdin.CAPI.PKCS11.Module module = null;
            bool loaded = true;
            try
            {
                module = new Aladdin.CAPI.PKCS11.Module(moduleName);
            }
            catch (Exception ex)
            {
                loaded = false;
            }
            finally
            {
                if (module != null)
                    module.Dispose();
            }

            return loaded;
        }
    }
}

/// <summary>
/// Same as ProPkcs11Info, for the CProJavaInfo base.
/// </summary>
internal class ProJavaPkcs11Info : Aladdin.CAPI.SCard.Pro.CProJavaInfo
{
    IAppletInfo m_pkcs11InfoService;
    ReaderSession m_readerSession;

    public ProJavaPkcs11Info(IApplet relatedApplet, CardSenderHolder scard, UInt16 appletId, IAppletInfo pkcs11InfoService)
        : base(relatedApplet, scard, appletId)
    {
        m_pkcs11InfoService = pkcs11InfoService;
        m_readerSession = (ReaderSession)scard;
    }

    /// <summary>
    /// Throws while the reader session is locked, and otherwise forwards to the PKCS#11 info
    /// service instead of the base implementation.
    /// </summary>
    public override void label(byte[] label)
    {
        if (m_readerSession.IsLocked())
        {
            throw new Exception("Unable to call PKCS11 library with locked context");
        }

        m_pkcs11InfoService.label(label);
    }
}

namespace Aladdin.CAPI.SCard.Pro
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using log4net;
    using Aladdin.CAPI;
    using Aladdin.CAPI.Environment;

    public partial class CAppProvider : IAppletProvider
    {
        private log4net.ILog _log;
        private ITokenEnvironment _environment;

        public CAppProvider(ITokenEnvironment environment)
        {
            _environment = environment;
            _log = log4net.LogManager.GetLogger("ServicesLogging");
        }

        /// <summary>
        /// Reports that no reader lock is needed to enumerate these applets.
        /// </summary>
        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        public virtual IAppletDescription[] SupportedApplets
        {
            get
            {
                _log.Info("SupportedApplets");
                // New instances every call, built without a card sender or session, so their
                // UseSafeNet never performs a slot query and their checkEnviroment state is not
                // shared with other instances.
                return new IAppletDescription[] {
                    new CAppPro(_environment),
                    new Aladdin.CAPI.SCard.ProJava.CAppProJava(_environment),
                };
            }
        }

    }
}
