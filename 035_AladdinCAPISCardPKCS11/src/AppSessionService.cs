/*
 * Binds a reader session to a PKCS#11 session on the module slot whose description matches the
 * reader's name. OpenSession finds that slot, opens a read-write session and stores its handle
 * through the Pkcs11Session setter, which closes any different handle held before. CloseSession
 * logs out but keeps the session open, and the finalizer closes the handle through Dispose,
 * ignoring any error. UInt32.MaxValue marks "no session" in every check.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Represents applet service.
    /// </summary>
    public class AppSessionService : ISessionManagementFunctions, IAppletService
    {
        /// <summary>
        /// Reader session object.
        /// </summary>
        public ReaderSession ReaderSessionObject
        {
            [PublicAspect]
            get
            {
                return m_ReaderSession;
            }
            [PublicAspect]
            set
            {
                m_ReaderSession = value;
            }
        }

        /// <summary>
        /// PKCS#11 session handle.
        /// </summary>
        public uint Pkcs11Session
        {
            get
            {
                return m_Pkcs11Session;
            }
            set
            {
                // A held handle is closed only when a different value replaces it, so assigning
                // the same handle again keeps it open, and assigning UInt32.MaxValue closes the
                // current session and clears the handle.
                if (m_Pkcs11Session != UInt32.MaxValue && m_Pkcs11Session != value)
                {
                    m_Module.CloseSession(m_Pkcs11Session);
                }
                m_Pkcs11Session = value;
            }
        }
        /// <summary>
        /// Service description; derived services supply their own.
        /// </summary>
        public virtual IAppletServiceDescription Description
        {
            // The base class has no description, so reading this throws unless a derived service
            // overrides it.
            get { throw new NotSupportedException(); }
        }

        public virtual void Select()
        {
            throw new NotSupportedException();
        }

        // реализация
        protected const UInt32 CKF_RW_SESSION = 0x00000002;

        // конструктор
        [PublicAspect]
        public AppSessionService(Aladdin.CAPI.PKCS11.Module module, ReaderSession readerSession)
        {
            m_Module = module;
            m_ReaderSession = readerSession; 
        }

        // конструктор
        [PublicAspect]
        public AppSessionService(String strDllName, ReaderSession readerSession)
        {
            m_Module = new Aladdin.CAPI.PKCS11.Module(strDllName);
            m_ReaderSession = readerSession; 
        }

        // деструктор
        [PublicAspect]
        ~AppSessionService()
        {
            Dispose(false);
        }

        /// <summary>
        ///Open session.
        /// </summary>
        [PublicAspect]
        public virtual UInt32 OpenSession(IReaderSession readerSession)
        {
            UInt32 slotId = UInt32.MaxValue;

            // search slot id by reader name
            m_log.Debug("Search slot id by reader name");

            // The true argument asks only for slots with a token present, so a reader without a
            // card ends in the "Slot id not found" error.
            UInt32 []slotList = m_Module.GetSlotList(true);
            foreach (UInt32 id in slotList)
            {
                SlotInfo slotInfo = m_Module.GetSlotInfo(id);
                // The comparison is exact and case-sensitive, and the first matching slot wins.
                if (slotInfo.SlotDescription == readerSession.Reader.Name)
                {
                    slotId = id;
                    break;
                }
            }
            if(slotId == UInt32.MaxValue)
            {
                String strError = "Slot id not found";
                m_log.Error(strError);

                throw new Exception(strError);
            }

            m_log.Debug("Found slot id");

            // Assigning through the property rather than the field closes any session opened by an
            // earlier call before the new handle is kept.
            Pkcs11Session = m_Module.OpenSession(slotId, CKF_RW_SESSION);
            return Pkcs11Session;
        }

        /// <summary>
        ///Close session.
        /// </summary>
        [PublicAspect]
        public virtual void CloseSession()
        {
            // Logout is the only call here, and the handle stays set for later reuse or for the
            // finalizer to close. A "user not logged in" error is ignored so that closing a
            // session nobody logged into is not a failure, while any other PKCS#11 error is
            // rethrown.
            try
            {
                if (Pkcs11Session != UInt32.MaxValue && m_Module != null)
                    m_Module.Logout(Pkcs11Session);
            }
            catch (PKCS11Exception ex)
            {
                // CKR_USER_NOT_LOGGED_IN
                if (ex.ErrorCode != 0x00000101)
                    throw;
            }
        }

        // освободить ресурсы
        [PublicAspect]
        private void Dispose(bool disposing)
        {
            if (m_Disposed == false)
            {
                // The only caller is the finalizer, with disposing false. Close errors are
                // swallowed so they cannot escape the finalizer, and m_Disposed keeps the close
                // from running twice.
                if (m_Pkcs11Session != UInt32.MaxValue && m_Module != null)
                {
                    Action action = delegate ()
                    {
                        m_Module.CloseSession(m_Pkcs11Session);
                    };

                    SuppressExceptions(action);
                }

                m_Disposed = true;
            }
        }
        // игнорировать все исключения
        [PublicAspect]
        private void SuppressExceptions(Action action)
        {
            try
            {
                action();
            }
            catch { } // ignore exceptions
        }

        // реализация
        protected log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");

        protected Aladdin.CAPI.PKCS11.Module m_Module;
        protected ReaderSession m_ReaderSession;
        /// <summary>
        /// Starts as UInt32.MaxValue, the "no open session" marker that the setter, CloseSession
        /// and Dispose all test.
        /// </summary>
        private UInt32 m_Pkcs11Session = UInt32.MaxValue;
        private Boolean m_Disposed = false;
    }
}
