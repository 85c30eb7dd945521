/*
 * Wraps an open PC/SC card connection, holding its context and session handles and tracking
 * whether a card transaction is open. Lock begins a transaction and Unlock ends it, with both
 * recovering from a card-reset status by calling Reconnect. Dispose disconnects the card and then
 * releases the context, throwing on any non-zero PC/SC status.
 */
namespace Aladdin.CAPI.SCard.PCSC
{
    using System;

    public partial class ReaderSession : IReaderSession, IDisposable
    {
        /// <summary>
        /// Used here only for debug logging.
        /// </summary>
        private CardSystem m_system;
        private bool m_isLocked;
        private ulong m_hContext;
        private ulong m_hSession;
        private IReader m_reader;
        private CardProtocol m_protocol;
        /// <summary>
        /// Passed to SCardDisconnect as the disposition; uint.MaxValue makes ReleaseHandles skip
        /// both the disconnect and the context release.
        /// </summary>
        private uint m_code;

        /// <summary>
        /// The session starts unlocked; the handles belong to this object and are released on
        /// Dispose.
        /// </summary>
        internal ReaderSession(CardSystem system, IReader reader, ulong hContext, ulong hSession, CardProtocol protocol, uint code)
        {
            this.m_system = system;
            this.m_isLocked = false;
            this.m_hContext = hContext;
            this.m_hSession = hSession;
            this.m_reader = reader;
            this.m_protocol = protocol;
            this.m_code = code;
        }

        private void ReleaseHandles()
        {
            uint num4;
            // The card is disconnected before its context is released, and each non-zero status
            // throws at once, so a failed disconnect leaves the context unreleased.
            if (this.m_code != uint.MaxValue)
            {
                num4 = (uint)PcscNative.SCardDisconnect((UIntPtr)this.m_hSession, (UIntPtr)this.m_code);
                if (num4 != 0)
                {
                    throw new SCardDisconnectException((int)num4);
                }
            }
            if (this.m_code != uint.MaxValue)
            {
                num4 = (uint)PcscNative.SCardReleaseContext((UIntPtr)this.m_hContext);
                if (num4 != 0)
                {
                    throw new SCardReleaseContextException((int)num4);
                }
            }
        }

        public ulong Handle
        {
            get
            {
                return this.m_hSession;
            }
        }

        public virtual IReader Reader
        {
            get
            {
                return this.m_reader;
            }
        }

        public virtual void Lock()
        {
            object[] args = new object[0];
            this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "Lock", args);
            int ret = PcscNative.SCardBeginTransaction((UIntPtr)this.m_hSession);
            // A reset card reports 0x80100068 here; after a successful Reconnect the transaction
            // is retried once, and any failing retry, including another reset, throws below.
            if (ret == -2146434968)
            {
                object[] objArray2 = new object[0];
                this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "SCardBeginTransaction error: 0x80100068(SCARD_W_RESET_CARD)", objArray2);
                ret = this.Reconnect();
                if (ret != 0)
                {
                    throw new SCardBeginTransactionException(ret);
                }
                ret = PcscNative.SCardBeginTransaction((UIntPtr)this.m_hSession);
            }
            if (ret != 0)
            {
                throw new SCardBeginTransactionException(ret);
            }
            this.m_isLocked = true;
        }

        public virtual void Unlock()
        {
            object[] args = new object[0];
            this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "Unlock", args);
            // UIntPtr.Zero is the PC/SC SCARD_LEAVE_CARD disposition, so the card is left as it
            // is.
            int ret = PcscNative.SCardEndTransaction((UIntPtr)this.m_hSession, UIntPtr.Zero);
            if (ret == -2146435050)
            {
                object[] objArray2 = new object[0];
                this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "SCardEndTransaction error: 0x80100016(SCARD_E_NOT_TRANSACTED)", objArray2);
            }
            else if (ret == -2146434968)
            {
                object[] objArray3 = new object[0];
                this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "SCardEndTransaction error: 0x80100068(SCARD_W_RESET_CARD)", objArray3);
                // The result of Reconnect is not checked here, and the transaction is not ended
                // again.
                this.Reconnect();
            }
            else if (ret != 0)
            {
                throw new SCardEndTransactionException(ret);
            }
            // Reached on success and also on the not-transacted and reset statuses, so the flag is
            // cleared in all three cases.
            this.m_isLocked = false;
        }

        public virtual bool IsLocked()
        {
            return this.m_isLocked;
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, no handles are released.
            if (disposing)
            {
                this.ReleaseHandles();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
