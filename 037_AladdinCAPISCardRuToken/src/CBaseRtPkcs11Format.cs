/*
 * Formats a token through a PKCS#11 module. It first tries to delete the containers that one named
 * provider keeps for the reader, using the user PIN. It then finds the reader's slot, closes the
 * sessions open on that slot and reinitializes the token with the caller's parameters. Execute
 * reports progress and failure only through a ProgressCallback and does not rethrow, and
 * ExecuteAsync runs it on a new thread. Execute needs the three-argument constructor, because it
 * reads the reader session and the environment.
 */
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.RuToken.Localization;
using log4net;
using System;
using System.IO;
using System.Threading;
using Aladdin.Logging;
using PCSCReaderSession = Aladdin.CAPI.SCard.PCSC.ReaderSession;
using TokenInfoFlags = Aladdin.CAPI.SCard.PKCS11.TokenInfoFlags;

namespace Aladdin.CAPI.SCard.RuToken
{
    public abstract class CBaseRtPkcs11Format : IAppletFormat, IAppletServiceDescription
    {
        protected readonly log4net.ILog m_logger = LogManager.GetLogger("ServicesLogging");
        private readonly IReaderSession m_reader_session;
        private readonly CBaseRtPkcs11Module m_rtpkcs11_module;
        private readonly IEnvironment m_Environment;

        /// <summary>
        /// UInt32.MaxValue marks that no slot is fixed. In that case each read of SlotId looks the
        /// slot up again by the reader's name.
        /// </summary>
        private uint m_SlotId = UInt32.MaxValue;
        protected uint SlotId
        {
            get
            {
                if (m_SlotId != UInt32.MaxValue)
                    return m_SlotId;
                if (m_reader_session == null || m_reader_session.Reader == null)
                    throw new Exception(Message.E_READER_SESSION_IS_NOT_DEFINED);
                return m_rtpkcs11_module.GetSlotIdByReaderName(m_reader_session.Reader.Name);
            }
        }

        #region IAppletFormat Members

        public abstract string DisplayName(System.Globalization.CultureInfo culture);

        public abstract IAppletServiceDescription Description
        {
            get;
        }

        /// <summary>
        /// Leaves the reader session and environment null, so only members that avoid them, such as
        /// DisplayName, can be used without failing.
        /// </summary>
        public CBaseRtPkcs11Format(CBaseRtPkcs11Module rtpkcs11_module)
        {
            m_rtpkcs11_module = rtpkcs11_module;
        }

        public CBaseRtPkcs11Format(
            CBaseRtPkcs11Module rtpkcs11_module, 
            IReaderSession reader_session,
            IEnvironment environment)
        {
            m_rtpkcs11_module = rtpkcs11_module;
            m_reader_session = reader_session;
            m_Environment = environment;
        }


        public virtual Type ServiceType
        {
            get { return typeof(IAppletFormat); }
        }

        public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            uint slot = 0;
            // Starting from an empty delegate means the combined callback can always be invoked.
            // Combining it with a null formatStatus leaves just the empty delegate.
            ProgressCallback formatStatusCallback = (r, b, s) => { }; 
            try
            {
                // The caller's callback is attached first, so a failure anywhere below reaches it.
                // Container removal reports no progress; it logs and absorbs the errors of the
                // store and its containers, so formatting goes ahead even if deletion fails.
                formatStatusCallback += formatStatus;
                // A null environment throws here, outside the removal method's own handler, so
                // Execute's catch reports it and no token initialization happens.
                RemoveAllContainers(formatParams["userPIN"].Value);
                formatStatusCallback(null, true, "Search slot id by reader name");
                // The slot is looked up directly here rather than through SlotId.
                slot = m_rtpkcs11_module.GetSlotIdByReaderName(m_reader_session.Reader.Name);
                m_rtpkcs11_module.CloseAllSessions(slot);
                m_rtpkcs11_module.InitTokenEx(slot, formatParams);
                formatStatusCallback(null, true, "Token initialized successfully");
            }
            catch (Exception ex)
            {
                m_logger.Error(ex.Message);
                // Failures reach the caller only as a false flag plus the exception message,
                // because Execute itself returns normally.
                formatStatusCallback(null, false, ex.Message);
            }
        }

        private void RemoveAllContainers(string userPin)
        {
            if (m_Environment.Factories.Providers.ContainsKey("Belromex ruToken CSP v1.0"))
            {
                m_logger.DebugFormat("Start 'Belromex ruToken CSP v1.0' containers removing on reader '{0}'...", m_reader_session.Reader.Name);
                var provider = m_Environment.Factories.Providers["Belromex ruToken CSP v1.0"];
                try
                {
                    var store = provider.GetStore(m_reader_session.Reader.Name);
                    var containers = store.EnumerateContainers(m_reader_session.Reader);
                    // Only containers whose names include the reader's name are deleted. Other
                    // entries from the enumeration are skipped.
                    foreach (string container in Array.FindAll(containers, (item) => item.Contains(m_reader_session.Reader.Name)))
                    {
                            m_logger.DebugFormat("Try to remove container '{0}'", container);
                            // The container stays open for read-write while it is deleted, and it
                            // is disposed afterwards even if deletion fails.
                            using (store.OpenContainer(store.GetContainerInfo(container), FileAccess.ReadWrite, null))
                            {
                                try
                                {
                                    store.DeleteContainer(store.GetContainerInfo(container), new PasswordAuthentication(userPin));
                                    m_logger.DebugFormat("Container '{0}' removed!", container);
                                }
                                catch(Exception ex)
                                {
                                    // A failed deletion is logged and the loop moves on to the
                                    // next container.
                                    m_logger.DebugFormat("Could not remove container '{0}'. Exception '{1}' happen!", container, ex.Message);
                                }
                            }
                    
                    }
                }
                catch (Exception ex)
                {
                    // A failure in getting the store, enumerating containers or opening one ends
                    // removal for every remaining container.
                    m_logger.DebugFormat("Unknown error '{0}'", ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the thread that has already been started. The caller can Join it, but the
        /// outcome arrives only through formatStatus.
        /// </summary>
        public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            var thread = new Thread(new ThreadStart(() => Execute(formatParams, formatStatus)));
            thread.Start();
            return thread;
        }

        public virtual bool IsFormatted()
        {
            // Reads the token info for the slot resolved by SlotId, so this call needs a reader
            // session when no slot is fixed.
            TokenInfo ti = m_rtpkcs11_module.GetTokenInfo(SlotId);
            bool ret = false;
            // Any token without the initialized flag counts as not formatted.
            if (((TokenInfoFlags)ti.Flags).HasFlag(TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED))
                ret = true;
            return ret;
        }

        /// <summary>
        /// Does nothing here; subclasses can override it.
        /// </summary>
        public virtual void Select()
        {
        }
        #endregion
    }
}
