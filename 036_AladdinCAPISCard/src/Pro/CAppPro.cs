/*
 * Describes one card applet to the services layer: its fixed identifier, display name from
 * configuration, response generator type, format parameters, the service types it offers, and a
 * memory limit. Both constructors read the supported providers and the configuration entry keyed
 * by Id, so Id must stay constant. checkEnviroment probes which of two PKCS#11 libraries can be
 * loaded and stores the outcome in _useSafeNet. UseSafeNet later reads that flag, falling back to
 * a slot query through JcModule when the flag is false and a card sender is bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.Pro
{
    partial class CAppPro : IApplet, IAppletDescription
    {
        /// <summary>
        /// Created empty in both constructors; nothing in this class reads or fills it.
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

        public CAppPro(ITokenEnvironment environment, CardSenderHolder cardSender, IReaderSession session)
        {
            m_cardSender = cardSender;
            m_session = session;
            _log = log4net.LogManager.GetLogger("ServicesLogging");

            // Starts false so that, until checkEnviroment runs, UseSafeNet depends only on the
            // slot query (or stays false when no card sender is bound).
            _useSafeNet = false;
            _checkedEnviroment = false;
            // Id is a virtual property called from the constructor, so an override in a subclass
            // runs before that subclass's own constructor body.
            _providersSupported = environment.GetSupportedProvidersForApplet(Id);
            m_ConfigTokenApplet = environment.Applets[Id];
            m_services = new Hashtable();
        }

        public CAppPro(ITokenEnvironment environment)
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
                // When _useSafeNet is already true it is returned as is, with no slot query.
                bool result = _useSafeNet;
                if (!result)
                {
                    CardSenderHolder holder = m_cardSender;
                    if (holder != null)
                    {
                        // The holder must really be a ReaderSession or the cast throws
                        // InvalidCastException. The property reports true when JcModule finds no
                        // slot on this reader's name for model_eTokenPro.
                        return !(new PKCS11.JcModule().SlotExists(((ReaderSession)holder).Reader.Name, PKCS11.JcAppletEnum.model_eTokenPro));
                    }
                }
                return result;
            }
        }

        public virtual Guid Id
        {
            get
            {
                Guid id = new Guid("4376D672-750E-4EE0-89C3-41EE2F58E296");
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
                return typeof(Aladdin.CAPI.SCard.ApduServices.CProResponseGenerator);
            }
        }

        public virtual FormatParams GetFormatParams()
        {
            _log.Info("GetFormatParams");
            return new CFormatParamsPRO();
        }

        /// <summary>
        /// Returns null, so callers get no provider instances from this applet and must rely on
        /// SupportedProviders.
        /// </summary>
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
                return CAppletServiceCreator.CreateAvailables(typeof(CFileSystem),
                                                              typeof(CProInfo),
                                                              typeof(AppletFormatPro),
                                                              typeof(CProAuth),
                                                              typeof(CProPkcs11Auth),
                                                              typeof(CSlAuthenticatorsService));
            }
        }

        public virtual IAppletDescription Description
        {
            get { return this; }
        }

        /// <summary>
        /// Decision table: with the config flag false, a loadable etPKCS11.dll wins at once. With
        /// the flag true, a loadable jcPKCS11-2.dll wins. Otherwise whichever one loads is used,
        /// and an issue is reported only when neither loads.
        /// </summary>
        public virtual IEnumerable<EnviromentIssue> checkEnviroment()
        {
            _checkedEnviroment = true;
            _log.Info("checkEnviroment");

            List<EnviromentIssue> result = new List<EnviromentIssue>();

            bool useSafeNet = false;
            try
            {
                // A "True" value, ignoring case, makes jcPKCS11-2.dll the preferred library. A
                // TypeInitializationException from the config class is swallowed, leaving the
                // preference false.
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

            // Probed only when the first rule did not already return.
            bool jcAvailable = CheckModule("jcPKCS11-2.dll");
            if (useSafeNet && jcAvailable)
            {
                _useSafeNet = false;
                return result;
            }

            // Reached when the preferred library failed to load. Example: flag "True",
            // jcPKCS11-2.dll missing, etPKCS11.dll present gives _useSafeNet true.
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
        /// Reports whether a PKCS#11 library of this name can be opened, without keeping it open.
        /// </summary>
        private bool CheckModule(string moduleName)
        {
            Aladdin.CAPI.PKCS11.Module module = null;
            bool loaded = true;
            try
            {
                // Any exception from construction, not only a load failure, counts as not loaded.
                module = new Aladdin.CAPI.PKCS11.Module(moduleName);
            }
            catch (Exception ex)
            {
                loaded = false;
            }
            finally
            {
                // The module is disposed straight after a successful load because only loadability
                // matters here.
                if (module != null)
                    module.Dispose();
            }

            return loaded;
        }
    }
}
