/*
 * Formats the token in the reader's slot through the PKCS#11 module. Execute finds the matching
 * slot and checks the current SO PIN by logging in. It then initializes the token with that PIN
 * and the label, sets the new SO PIN and, if initUserPIN is true, the user PIN. Failures in these
 * steps are caught and reported through the callback rather than thrown. ExecuteAsync runs the
 * work on a new thread, and IsFormatted reads the token's initialized flag. Both Execute and
 * IsFormatted need an instance made with a reader session.
 */
using System;
using System.Text;
using Aladdin.CAPI.SCard.ApduServices;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.PCSC;
using System.Threading;
using log4net;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    class CAppletFormatCryptotoken : IAppletFormat, IAppletServiceDescription
    {
        public String ModuleName
        {
            get { return "jcPKCS11-2.dll"; }
        }

        #region IAppletServiceDescription

        public virtual IAppletServiceDescription Description
        {
            get { return this; }
        }

        public virtual Type ServiceType
        {
            get { return typeof(IAppletFormat); }
        }

        #endregion

        private log4net.ILog m_logger;
        private IReaderSession m_session;
        private CardSenderHolder m_scard;
        #region Constructors
        public CAppletFormatCryptotoken(CardSenderHolder scard, IReaderSession session)
        {
            m_session = session;
            m_scard = scard;
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        /// <summary>
        /// Leaves the session and card sender null; only the description members work on such an
        /// instance.
        /// </summary>
        public CAppletFormatCryptotoken()
        {
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        #endregion Constructors

        #region IAppletFormat Members

        public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Start async format");
            // The caller's UI culture is passed along so the worker can use it; the thread is
            // returned started and not joined.
            FormatFunctor formatFunctor = new FormatFunctor(this, formatParams, formatStatus, m_session, Thread.CurrentThread.CurrentUICulture);
            Thread thread = new Thread(new ThreadStart(formatFunctor.DoFormat));
            thread.Start();
            return thread;
        }

        /// <summary>
        /// The current SO PIN is checked by a login before the token is initialized with it and
        /// the label; then the SO PIN is changed and, if asked, the user PIN set. The result goes
        /// only to formatStatus.
        /// </summary>
        public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Format");
            String currentSOPIN = formatParams["currentSOPIN"].Value;
            String soPIN = formatParams["soPIN"].Value;
            String userPIN = formatParams["userPIN"].Value;
            String label = formatParams["label"].Value;
            // Starting from an empty handler keeps status non-null even if formatStatus is null,
            // since combining a delegate with null yields the delegate.
            ProgressCallback status = new ProgressCallback(NoOperation);
            status += formatStatus;
            // Stays null until a slot is found, which tells the finally block whether there are
            // sessions to close.
            UInt32? slot = null;
            JcModule module = null;
            try
            {
                module = new JcModule();
                slot = SearchSlotID(module, (Reader)m_session.Reader);
                // Closes any sessions already open on the slot before logging in.
                module.CloseAllSessions(slot.Value);

                UInt32 hSession = module.OpenSession(slot.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
                // A wrong current SO PIN throws here, before InitToken runs, so the token is not
                // reinitialized after a failed check.
                module.Login(hSession, CKU.SO, currentSOPIN);
                // PKCS#11 refuses to initialize a token while sessions are open on it, so they are
                // closed first.
                module.CloseAllSessions(slot.Value);

                // Initialization keeps currentSOPIN as the SO PIN; the new one is set in the
                // following steps.
                module.InitToken(slot.Value, currentSOPIN, label);

                hSession = module.OpenSession(slot.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
                module.Login(hSession, CKU.SO, currentSOPIN);
                // Changes the SO PIN from currentSOPIN to soPIN in the logged-in SO session.
                module.SetPIN(hSession, currentSOPIN, soPIN);
                module.Logout(hSession);

                if (formatParams["initUserPIN"].ValueAsBoolean)
                {
                    // The same session is reused, now logging in with the new SO PIN.
                    module.Login(hSession, CKU.SO, soPIN);
                    module.InitPIN(hSession, userPIN);
                    module.Logout(hSession);
                }
                status(m_session, true, String.Empty);
            }
            catch (Exception ex)
            {
                String message = String.Format(Aladdin.CAPI.SCard.Localization.CommonMessage.E_INIT_APPLET, ex.Message);
                m_logger.Error(message);
                status(m_session, false, message);
            }
            finally
            {
                // Runs after success or failure; with no slot found, nothing was opened on a slot
                // to close.
                if (slot.HasValue) module.CloseAllSessions(slot.Value);
                if (module != null) module.Dispose();
            }
        }

        // Сделать устройство текущим
        public virtual void Select()
        {
        }

        public virtual String DisplayName(CultureInfo culture)
        {
            m_logger.Info("DisplayName");
            return "init applet";
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean IsFormatted()
        {
            m_logger.Info("IsFormatted");
            JcModule module = new JcModule();
            // The slot is looked up by reader name and the GOST model through FindModelSlot, not
            // by the search Execute uses.
            TokenInfo ti = module.GetTokenInfo(module.FindModelSlot(m_session.Reader.Name, JcAppletEnum.modelGost));
            Boolean result = false;
            // Formatted only when the token-initialized bit is set in the token info flags.
            if (((TokenInfoFlags)(int)ti.Flags & TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED) == TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED)
                result = true;
            return result;
        }
        #endregion IAppletFormat Members


        private static void NoOperation(IReaderSession r, Boolean b, String s)
        {
        }

        private UInt32? SearchSlotID(Aladdin.CAPI.PKCS11.Module pkcs11_module, Reader reader)
        {
            UInt32? iSlot = new UInt32?();
            m_logger.Debug("Search slot id by reader name");
            // The argument true asks for slots with a token, and each slot is then queried for both its
            // slot info and its token info.
            UInt32[] slot_list = pkcs11_module.GetSlotList(true);
            for (UInt32 i = 0; i < slot_list.Length; i++)
            {
                SlotInfo info = pkcs11_module.GetSlotInfo(slot_list[i]);
                TokenInfo ti = pkcs11_module.GetTokenInfo(slot_list[i]);
                // The first slot whose description equals the reader name and whose token reports
                // the expected model is taken.
                if ((info.SlotDescription == reader.Name) && (ti.ID.Model == "eToken GOST"))
                {
                    iSlot = slot_list[i];
                    break;
                }
            }
            // No match throws, which Execute catches and reports as a failed format.
            if (!iSlot.HasValue)
            {

                String data = Localizator.GetString("E_CAN_NOT_FIND_SLOT");
                m_logger.Error(data);
                throw new Exception(data);
            }
            m_logger.Debug("Found slot id");
            return iSlot;
        }
    }
}
