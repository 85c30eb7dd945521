/*
 * Exposes a card applet's journal as an audit journal of events T backed by card events U. The
 * constructor gets the journal service from the admin session and opens the U journal. Subclasses
 * supply Status and the enumerators that read it.
 */
using System;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.SF;
using EventBase = MelmeLin.Common.Tokens.EventBase;


namespace MelmeLin.CAPI.Adapter.Journals
{
    internal abstract class BaseJournal<T, U>: IAuditJournal<T>
        where T: EventBase
        where U: Aladdin.CAPI.SCard.SF.EventBase
    {
        public abstract IJournalStatus Status { get; }

        public abstract System.Collections.Generic.IEnumerator<T> GetEnumerator();
        public abstract IJournalEnumerator<T> GetEnumerator(JournalCursor cursor);

        public BaseJournal(TokenAdminSession session, TALEnvironment env)
        {
            // The as-cast yields null when the service is absent or of another type, which becomes
            // a CAPIAdapterExceptionExt.
            m_JournalService = (session.Applet.GetAppletService(typeof(IJournalService))) as IJournalService;
            if (m_JournalService == null)
            {
                throw new CAPIAdapterExceptionExt(
                    CAPIAdapterExceptionExt.E_EAP_CAPI_JOURNAL_SERVICE_UNAVAILABLE);
            }  //if

            m_Journal = m_JournalService.Open<U>();
        }  //constructor

        ~BaseJournal()
        {
            Dispose(false/*disposing*/);
        }  //destructor

        public void Dispose()
        {
            Dispose(true/*disposing*/);
            GC.SuppressFinalize(this);
        }  //Dispose

        protected virtual void Dispose(bool disposing)
        {
            // m_Disposed makes repeated calls no-ops; disposing is not checked, so the finalizer
            // also disposes m_Journal.
            if (m_Disposed) return;
            if (m_Journal != null)
            {
                m_Disposed = true;
                m_Journal.Dispose();
            }  //if
        }  //Dispose

        public void ClearJournal()
        {
            m_Journal.Clear();
        }  //ClearJournal


        /// <summary>
        /// Opened in the constructor, shared with subclasses for reading.
        /// </summary>
        protected readonly IJournal<U> m_Journal;
        private readonly IJournalService m_JournalService;

        private bool m_Disposed;

        /// <summary>
        /// Forwards to the subclass's generic GetEnumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }  //System.Collections.IEnumerable.GetEnumerator

    }
}
