/*
 * Opens a session on a named smart card reader's slot in the constructor and closes it once, on
 * Dispose or finalization; derived classes implement reading, sizing and clearing journal entries
 * through the shared module and session.
 */
namespace Aladdin.CAPI.SCard.SF
{
    using System;
    using PKCS11 = Aladdin.CAPI.SCard.PKCS11;

    abstract internal class BaseJournal<T> : IJournal<T> where T : EventBase
    {
        protected uint Session {get; private set;}
        protected PKCS11.JcModule Module { get; private set; }
        private bool m_Disposed;


        abstract public T[] Read(uint startOffset, uint count, out uint endOffset);

        abstract public uint GetSize();

        abstract public void Clear();


        /// <summary>
        /// Finds the slot for the named reader, then opens a session that lasts until disposal.
        /// </summary>
        public BaseJournal(string readerName)
        {
            Module = new PKCS11.JcModule();
            uint slotID = Module.FindModelSlot(readerName, PKCS11.JcAppletEnum.unknown);
            Session = Module.OpenSession(slotID, 2u);
        }

        

        protected PKCS11.JC_F2_LOG_SIZES GetJournalSizes()
        {
            return Module.SF.GetJournalSizes(Session);
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~BaseJournal()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {            
            if (!m_Disposed)
            {                
                // Set before closing, so a repeated Dispose call does not close the session again.
                m_Disposed = true;
                CloseSession();
            }
        }

        private void CloseSession()
        {
            Module.CloseSession(Session);
        }
    }
}
