/*
 * Brackets reader-session work with a lock that is released only if this object took it. Lock
 * records in m_AlreadyLocked whether the session was locked beforehand, and Unlock reads that
 * flag, so Lock must run first on the same instance. PerformFunc does both around an action and
 * unlocks in a finally block, even when the action throws. The subclasses narrow when a lock is
 * taken: never for applets listed in CryptoService.NonLockedSmartCardSessionApplets, and in the
 * last class only for setup operations.
 */
using System;
using System.Linq;
using Aladdin.CAPI;
using log4net;
using SYRERIX.Common;
using Interop = System.Runtime.InteropServices;
using ILog = log4net.ILog;

namespace MelmeLin.CAPI.Adapter
{
    internal class LockIfNotLocked
    {
        protected ILog m_Logger;
        protected IReaderSession m_Session;

        /// <summary>
        /// True when the session was already locked before Lock ran; such a lock belongs to someone
        /// else and Unlock leaves it alone. It is overwritten on every Lock call.
        /// </summary>
        protected bool m_AlreadyLocked;

        public LockIfNotLocked(ILog logger, IReaderSession session)
        {
            m_Logger = logger;
            m_Session = session;
        }

        public virtual void Lock()
        {
            m_AlreadyLocked = m_Session.IsLocked();
            if (!m_AlreadyLocked)
            {
                m_Session.Lock();
                m_Logger.Debug("ReaderSession locked");
            }
        }

        public virtual void Unlock()
        {
            // The IsLocked check avoids unlocking a session that was already released elsewhere
            // while the work ran.
            if (!m_AlreadyLocked && m_Session.IsLocked())
            {
                m_Session.Unlock();
                m_Logger.Debug("ReaderSession unlocked");
            }
        }

        public void PerformFunc(Action func)
        {
            Lock();
            try
            {
                func();
            }
            finally
            {
                Unlock();
            }
        }

    }

    internal class LockWithAppCheck : LockIfNotLocked
    {
        protected IAppletDescription m_Applet;

        public LockWithAppCheck(ILog logger, IReaderSession session, IAppletDescription applet)
            : base(logger, session)
        {
            m_Applet = applet;
        }

        public override void Lock()
        {
            m_AlreadyLocked = m_Session.IsLocked();
            // The applet Id text is compared case-insensitively against each listed name; any
            // match means the session is never locked for this applet.
            if (!m_AlreadyLocked && !CryptoService.NonLockedSmartCardSessionApplets.Any(a => a.Equals(m_Applet.Id.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                m_Session.Lock();
                m_Logger.Debug("ReaderSession locked");
            }
        }

        public override void Unlock()
        {
            // Repeats the Lock condition, so an applet exempted from locking is also never
            // unlocked here.
            if (!m_AlreadyLocked && m_Session.IsLocked() && !CryptoService.NonLockedSmartCardSessionApplets.Any(a => a.Equals(m_Applet.Id.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                m_Session.Unlock();
                m_Logger.Debug("ReaderSession unlocked");
            }
        }
    }

    internal class LockWithActTypeCheck : LockWithAppCheck
    {
        MelmeLin.Common.Crypto.AuthActionType m_ActType;

        public LockWithActTypeCheck(ILog logger, IReaderSession session, IAppletDescription applet, MelmeLin.Common.Crypto.AuthActionType actType)
            : base(logger, session, applet)
        {
            m_ActType = actType;
        }

        public override void Lock()
        {
            m_AlreadyLocked = m_Session.IsLocked();
            // Only AuthActionType.SetupOperation takes a lock. Any other action type leaves the
            // session in whatever lock state it already had.
            if (!m_AlreadyLocked && m_ActType == MelmeLin.Common.Crypto.AuthActionType.SetupOperation
                && !CryptoService.NonLockedSmartCardSessionApplets.Any(a => a.Equals(m_Applet.Id.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                m_Session.Lock();
                m_Logger.Debug("ReaderSession locked");
            }
        }

        public override void Unlock()
        {
            if (!m_AlreadyLocked && m_Session.IsLocked() && m_ActType == MelmeLin.Common.Crypto.AuthActionType.SetupOperation
                && !CryptoService.NonLockedSmartCardSessionApplets.Any(a => a.Equals(m_Applet.Id.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                m_Session.Unlock();
                m_Logger.Debug("ReaderSession unlocked");
            }
        }
    }
}
