/*
 * Represents the DataStore applet on one reader: it describes the applet (name, fixed Guid, format
 * parameters, memory limit), lists its services and builds them on request. GetAppletService
 * creates the PKCS#11 info, format and auth services and the APDU PIN service, passing each the
 * reader session or card sender held here. Each service is cached under the type that was
 * requested. The environment-only constructor leaves the card sender unset, which suits describing
 * the applet rather than working with a card.
 */
using System;
using System.Collections.Generic;

using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.DataStore
{
    class CAppDataStore : JcApplet
    {
        /// <summary>
        /// A cache of built services keyed by the requested Type. It lives as long as this applet
        /// object does.
        /// </summary>
        System.Collections.Hashtable m_Services;
        CardSenderHolder m_CardSender;

        public CAppDataStore(IEnvironment environment, CardSenderHolder cardSender, IReaderSession session)
            : base(environment, session, JcAppletEnum.modelDataStore)
        {
            m_CardSender = cardSender;
            m_Services = new System.Collections.Hashtable();
        }

        public CAppDataStore(IEnvironment environment)
            : base(environment)
        {
            m_Services = new System.Collections.Hashtable();
        }

        public override String DisplayName(System.Globalization.CultureInfo culture)
        {
            m_Logger.Info("DisplayName");
            return m_ConfigTokenApplet.DisplayName;
        }

        public override IAppletServiceDescription[] AvailableServices
        {
            get
            {
                m_Logger.Info("AvailableServices");

                // Chooses which info type is listed. GetAppletService makes the same JaCarta-3
                // choice when it builds the info service.
                Boolean isJc3 = base.isJacarta3();
                
                IAppletServiceDescription[] availables = CAppletServiceCreator.CreateAvailables(new Type[] {
                        typeof(ApduServices.CFileSystem),
                        // Info service
                        isJc3 ? typeof(DataStoreInfo_JC3) : typeof(DataStoreInfo),
                        // PKCS#11
                        typeof (AppletFormatDataStore), typeof(DataStorePkcs11Auth),
                        typeof(CTokenPinAuth), typeof(CSlAuthenticatorsService) });

                return availables;
            }
        }

        public override IAppletDescription Description
        {
            get
            {
                m_Logger.Info("Description");
                return this;
            }
        }

        public override Guid Id
        {
            get
            {
                // Every instance returns this same fixed identifier, so applets on different
                // readers share it.
                Guid dsRefGuid = new Guid("68AC9EA6-C32E-4654-9AD0-751863B3D56B");
                return dsRefGuid;
            }
        }

        public override FormatParams GetFormatParams()
        {
            m_Logger.Info("GetFormatParams");
            return new FormatParamsDataStore();
        }

        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            m_Logger.Info("checkEnviroment");
            List<EnviromentIssue> issues = new List<EnviromentIssue>();

            Aladdin.CAPI.PKCS11.Module pkcs11Module =null;
            try
            {
                // Loading the module is the whole check, and it is disposed at once. Success gives
                // an empty list; a load failure adds one PKCS11LoadFailed issue.
                pkcs11Module = new Aladdin.CAPI.PKCS11.Module(AppletFormatDataStore.ModuleName);
                if (pkcs11Module != null) pkcs11Module.Dispose();
            }
            catch (Exception e)
            {
                issues.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, String.Format("Failed to load required PKCS11 module, error: {0}", e.Message)));
            }
            return issues;
        }

        /// <summary>
        /// Services of the applet on the reader's card, made once each: info (JaCarta-3 or not),
        /// authentication and format through PKCS#11 over the applet's card sender, APDU PIN
        /// authentication; the other listed services as JcApplet makes them.
        /// </summary>
        public override IAppletService GetAppletService(Type serviceType)
        {
            m_Logger.Info("GetAppletService");
            // Each key is cached separately, so asking for IAppletInfo and then for
            // JcPkcs11InfoService builds two distinct info objects.
            if (m_Services.ContainsKey(serviceType)) return (IAppletService)m_Services[serviceType];

            IAppletService service;
            if (typeof(IAppletInfo) == serviceType || typeof(JcPkcs11InfoService) == serviceType)
                service = isJacarta3() ? new DataStoreInfo_JC3(m_ReaderSession.Reader.Name, Slot) : new DataStoreInfo(m_ReaderSession.Reader.Name, Slot);
            else if (typeof(IAppletFormat) == serviceType)
                service = new AppletFormatDataStore(m_CardSender, m_ReaderSession);
            else if (typeof(IAppletAuth) == serviceType || typeof(CPkcs11Auth) == serviceType)
                service = new DataStorePkcs11Auth((PCSC.ReaderSession)m_CardSender);
            else if (typeof(CTokenPinAuth) == serviceType)
                service = new CTokenPinAuth(m_CardSender, this, m_ConfigTokenApplet);
            else
                service = base.GetAppletService(serviceType);

            // A null result is not cached, so a later request for that type asks the base class
            // again.
            if (service != null) m_Services[serviceType] = service;
            return service;
        }

        public override UInt32 MinOperationAllowebleMemorySpace
        {
            get
            {
                // Read from the applet's configuration limits under this key.
                return m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value;
            }
        }
    }
}
