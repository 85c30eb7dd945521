/*
 * Exposes the SF applet to the CAPI layer: it identifies itself, reports whether the PKCS#11
 * module loads, and hands out info, authentication, journal and format services for one reader. It
 * has two constructors. With only an environment it serves as a description. With a reader session
 * it can also create services, because GetAppletService reads the reader's name and session.
 * AvailableServices offers its list only when checkEnviroment finds no issue, and GetAppletService
 * builds a service for each requested type, caching only the authentication service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.CAPI.SCard.PCSC;
using System.Globalization;
using log4net;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.SF
{
    [PublicAspect]
    public class AppletSF : JcApplet
    {
        /// <summary>
        /// Holds the authentication service between GetAppletService calls, so repeated requests
        /// share one AuthSF instance.
        /// </summary>
        private IAppletAuth m_AuthService;
        /// <summary>
        /// Compared against the version in the slot's extended info; the journal service is offered
        /// only at or above this value.
        /// </summary>
        private const UInt32 RTM3PLUS_VERSION = 0x3010902;

        public AppletSF(Aladdin.CAPI.IEnvironment environment)
            : base(environment)
        {
             m_Logger.Debug("ctor AppletSF(ITokenEnvironment environment)"); 
        }

        public AppletSF(Aladdin.CAPI.IEnvironment environment, IReaderSession readerSession)
            : base(environment, readerSession, JcAppletEnum.modelSF)
        {
             m_Logger.Debug("ctor AppletSF(ITokenEnvironment environment, IReaderSession readerSession)"); 
        }

        override public IAppletDescription Description
        {
            get
            {
                m_Logger.Debug(nameof(AppletSF) + "." + nameof(Description));
                // The applet object itself implements IAppletDescription, so it serves as its own
                // description.
                return this;
            }
        }

        public override Guid Id
        {
            get
            {
                m_Logger.Debug(nameof(AppletSF) + "." + nameof(Id));
                return Guid.Parse("4D181CB8-35A4-4A6B-862A-58B836E67D5C");
            }
        }

        public override string DisplayName(System.Globalization.CultureInfo culture)
        {
            m_Logger.Debug( nameof(AppletSF) + "." + nameof(DisplayName) + "(...)"); 
            // The name comes from configuration; the culture argument is not consulted.
            return m_ConfigTokenApplet.DisplayName;
        }

        public override FormatParams GetFormatParams()
        {
            m_Logger.Debug("FormatParams " + nameof(AppletSF) + "." + nameof(GetFormatParams) + "()");
            return new FormatParamsSF();
        }

        public override IEnumerable<EnviromentIssue> checkEnviroment()
        {
            m_Logger.Debug(nameof(AppletSF) + "." + nameof(checkEnviroment) + "()");
            var result = new List<EnviromentIssue>();
            
            try
            {
                // Creating and disposing a module is the whole check. Any exception thrown while
                // loading it becomes a single PKCS11LoadFailed issue carrying the message;
                // otherwise the list stays empty.
                using (var m = new JcModule()) { }
            }
            catch (Exception ex)
            {
                result.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, String.Format("Failed to load required PKCS11 module, error: {0}", ex.Message)));
            }
            
            
            return result;
        }

        override public IAppletServiceDescription[] AvailableServices
        {
            get
            {
                m_Logger.Debug(nameof(AppletSF) + "." + nameof(AvailableServices));

                // The module load check runs on every read of this property, and any issue hides
                // all services behind an empty array.
                if (checkEnviroment().Count() == 0)
                {
                return CAppletServiceCreator.CreateAvailables(new Type[] 
                {
                    typeof(JcPkcs11InfoService),
                    typeof(AuthSF),
                    typeof(IJournalService),
                    typeof(IAppletFormat)
                });
                }

                return new IAppletServiceDescription[0];
            }
        }

        public override IAppletService GetAppletService(Type serviceType)
        {
            m_Logger.Debug(nameof(AppletSF) + "." + nameof(GetAppletService) + "(...)"); 
            // Stays null for service types not matched below, so callers get null rather than an
            // exception.
            IAppletService result = null;

            if (typeof(JcPkcs11InfoService) == serviceType ||
                typeof(IAppletInfo) == serviceType ||
                typeof(IAuthenticatorInfo) == serviceType)
            {
                m_Logger.Info("IAppletInfo requested");
                // A new info object is created for each request, bound to this reader's name and
                // slot.
                result = new InfoSF(m_ReaderSession.Reader.Name, Slot);
            }
            else if (typeof(CPkcs11Auth) == serviceType ||
                typeof(IAppletAuth) == serviceType)
            {
                m_Logger.Info("IAppletAuth requested"); 
                ReaderSession rs = m_ReaderSession as ReaderSession;
                // Authentication needs the concrete ReaderSession type; any other IReaderSession
                // implementation is rejected here.
                if (rs == null)
                    throw new Exception(CommonMessage.E_READER_SESSION_IS_NOT_DEFINED);

                // Reuses the cached service unless none exists yet or the cached one is of a type
                // other than AuthSF.
                if (m_AuthService == null || m_AuthService.GetType() != typeof(AuthSF))
                {
                    m_AuthService = new AuthSF(m_ReaderSession as ReaderSession);
                }
                result = m_AuthService;
            }
            else if (typeof(IJournalService) == serviceType)
            {
                m_Logger.Info("IJournalService requested");
                JcModule moduleTmp = new JcModule();
                // Finds the SF model slot for this reader and reads its extended info to get the
                // software version.
                JC_F2_EXTENDED_INFO sfInfo = moduleTmp.SF.GetExtInfo(moduleTmp.FindModelSlot( m_ReaderSession.Reader.Name, JcAppletEnum.modelSF));
                // для 3.1 второй ревизии журнал не поддерживается, определять номер ревизии пока по содержимому FileSF_ExtInfo не умеем,
                // по этой причине определяем возможности журнала по версии ПО.
                if (sfInfo.Version >= RTM3PLUS_VERSION)
                {
                    // Below the version threshold the result stays null, so no journal service is
                    // returned.
                    result = new JournalService(m_ReaderSession.Reader.Name);
                }                
            }
            else if (typeof(IAppletFormat) == serviceType)
            {
                m_Logger.Info("IAppletFormat requested");
                result = new FormatSF(m_ReaderSession, m_Environment);
            }
            
            return result;
        }

        public override uint MinOperationAllowebleMemorySpace
        {
            get
            {
                // The value comes from the applet's configured limits under this key.
                return m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value;
            }
        }
    }

}
