/*
 * Exposes the SF audit journals as an applet service bound to one reader name. Open picks the
 * journal class from the requested event type and gives it the stored reader name. The class also
 * serves as its own service description, and Select does nothing.
 */
using System;
using System.Globalization;

namespace Aladdin.CAPI.SCard.SF
{
    class JournalService : IJournalService, IAppletService, IAppletServiceDescription
    {
        private readonly string m_ReaderName;

        public JournalService(string readerName)
        {
            m_ReaderName = readerName;
        }

        #region IJournalService
        /// <summary>
        /// Only two event types are recognised; any other T throws ArgumentException. The cast goes
        /// through object because a concrete journal cannot be converted straight to
        /// IJournal&lt;T&gt;.
        /// </summary>
        public IJournal<T> Open<T>() where T : EventBase
        {
            if (typeof(EventSecureLog_3_5_3) == typeof(T))
            {
                return (IJournal<T>)(object)new SecureJournal(m_ReaderName);
            }
            else if (typeof(EventNsdLog) == typeof(T))
            {
                return (IJournal<T>)(object)new NsdJournal(m_ReaderName);
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #endregion

        #region IAppletService
        public IAppletServiceDescription Description
        {
            get { return this; }
        }

        /// <summary>
        /// No applet selection happens here; each journal is built from the reader name instead.
        /// </summary>
        public void Select()
        {
        }
        #endregion

        #region IAppletServiceDescription
        public Type ServiceType
        {
            get { return typeof(IJournalService); }
        }

        public string DisplayName(CultureInfo culture)
        {
            return "SF audit journals service";
        }
        #endregion
    }
}
