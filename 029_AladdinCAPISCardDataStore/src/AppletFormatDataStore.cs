/*
 * Formats the DataStore applet through the PKCS#11 module. Execute finds the reader's DataStore
 * slot, clears its sessions, reinitializes the token and then sets the SO and user PINs.
 * ExecuteAsync runs the same work through a worker on a new thread. Both need the session
 * constructor, because the reader name comes from m_session and the parameterless constructor
 * leaves it null. The object is also its own service description, and IsFormatted reads the
 * token's initialized flag.
 */
using System;
using System.Globalization;
using System.Threading;
using log4net;

using Aladdin.CAPI.SCard.ApduServices;

namespace Aladdin.CAPI.SCard.DataStore
{
    class AppletFormatDataStore : IAppletFormat, IAppletServiceDescription
    {
        CardSenderHolder m_SCard;
        log4net.ILog m_logger;
        private IReaderSession m_session;

        public AppletFormatDataStore(CardSenderHolder scard, IReaderSession session)
        {
            m_session = session;
            m_SCard = scard;
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        public AppletFormatDataStore()
        {
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        /// <summary>
        /// This is the name of the PKCS#11 library. CAppDataStore.checkEnviroment loads it by this
        /// name to check that it can be loaded.
        /// </summary>
        public static String ModuleName { get { return "jcPKCS11-2.dll"; } }

        // Empty callback
        private static void NoOperation(IReaderSession r, bool b, String s) { }

        /// <summary>
        /// The caller's UI culture is captured and passed to the worker, which formats on its own
        /// thread. The started thread is returned so a caller can wait on it.
        /// </summary>
        public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Start async format");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            FormatFunctor functor = new FormatFunctor(this, formatParams, formatStatus, m_session, culture);

            Thread thread = new Thread(functor.DoFormat);
            thread.Start();
            return thread;
        }

        /// <summary>
        /// A token already initialized is formatted with its current SO PIN, checked first by a
        /// login; otherwise the new SO PIN initializes it. Then the SO PIN is set and the user PIN
        /// initialized. The result goes only to formatStatus.
        /// </summary>
        public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Format");
            String currentSOPIN = formatParams["currentSOPIN"].Value;
            String soPIN = formatParams["soPIN"].Value;
            String userPIN = formatParams["userPIN"].Value;
            String label = formatParams["label"].Value;
            // When there is no current SO PIN, the new SO PIN is also used for InitToken. Example:
            // currentSOPIN "" and soPIN X give adminPIN X, and SetPIN is skipped. With
            // currentSOPIN A and soPIN B, the token is initialized with A and the PIN is then
            // changed to B.
            String adminPIN = String.IsNullOrEmpty(currentSOPIN) ? soPIN : currentSOPIN;
            // Starting from an empty delegate keeps status non-null even when formatStatus is
            // null, so the result calls below never invoke a null delegate.
            ProgressCallback status = new ProgressCallback(NoOperation);
            status += formatStatus;
            uint? slot = null;
            PKCS11.JcModule module = null;
            try
            {
                module = new PKCS11.JcModule();
                slot = module.FindModelSlot(m_session.Reader.Name, PKCS11.JcAppletEnum.modelDataStore);
                // PKCS#11 token initialization fails while sessions are open on the slot, so
                // sessions are closed before the check login and again before InitToken.
                module.CloseAllSessions(slot.Value);
                uint hSession;
                if (!String.IsNullOrEmpty(currentSOPIN))
                {
                    hSession = module.OpenSession(slot.Value, CAPI.PKCS11.CKF.SERIAL_SESSION | CAPI.PKCS11.CKF.RW_SESSION);
                    // A wrong current SO PIN throws here, before InitToken runs. The token is left
                    // unchanged and the failure goes to the catch below.
                    module.Login(hSession, CAPI.PKCS11.CKU.SO, currentSOPIN);
                    module.CloseAllSessions(slot.Value);
                }
                module.InitToken(slot.Value, adminPIN, label);

                hSession = module.OpenSession(slot.Value, CAPI.PKCS11.CKF.SERIAL_SESSION | CAPI.PKCS11.CKF.RW_SESSION);
                module.Login(hSession, CAPI.PKCS11.CKU.SO, adminPIN);
                if (adminPIN != soPIN) module.SetPIN(hSession, adminPIN, soPIN);
                module.InitPIN(hSession, userPIN);
                module.Logout(hSession);

                status(m_session, true, String.Empty);
            }
            catch (Exception ex)
            {
                String message = String.Format(Localization.CommonMessage.E_INIT_APPLET, ex.Message);
                m_logger.Error(message);
                status(m_session, false, message);
            }
            finally
            {
                // slot stays null if creating the module or finding the slot failed. Whenever slot
                // has a value, module is non-null.
                if (slot.HasValue) module.CloseAllSessions(slot.Value);
                if (module != null) module.Dispose();
            }
        }

        // Сделать устройство текущим
        public virtual void Select()
        {
        }

        public virtual IAppletServiceDescription Description
        {
            get { return this; }
        }

        public virtual String DisplayName(CultureInfo culture)
        {
            return "init applet";
        }

        public virtual Type ServiceType
        {
            get { return typeof(IAppletFormat); }
        }

        public virtual Boolean IsFormatted()
        {
            m_logger.Info("IsFormatted");
            PKCS11.JcModule JcModuleInfo = new PKCS11.JcModule();
            Boolean isInit = false;

            Aladdin.CAPI.PKCS11.TokenInfo tokenInfo = JcModuleInfo.GetTokenInfo(JcModuleInfo.FindModelSlot(
                m_session.Reader.Name, PKCS11.JcAppletEnum.modelDataStore));
            // A token counts as formatted only when its CKF_TOKEN_INITIALIZED flag is set.
            if (((PKCS11.TokenInfoFlags)tokenInfo.Flags).HasFlag(PKCS11.TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED))
                isInit = true;
            return isInit;
        }
    }
}
