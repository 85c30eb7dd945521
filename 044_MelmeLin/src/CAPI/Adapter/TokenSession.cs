/*
 * Owns a reader session together with the token id and, optionally, the applet opened on it.
 * Disposing closes the reader session once; DetachSession hands the session to another object,
 * after which this instance no longer closes it.
 */
using Helpers = MelmeLin.Common.Helpers;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PCSC;
using System;

namespace MelmeLin.CAPI.Adapter
{
    public class TokenSession : ITokenSession, IDisposable
    {
        private ReaderSession m_session;
        protected bool m_Disposed;
        protected IApplet m_Applet;
        
        protected string m_TokenId;

        public TokenSession(ReaderSession session, string tokenId)
        {
            SYRERIX.Common.Helpers.CheckNull(session, "Session");
            SYRERIX.Common.Helpers.CheckNull(tokenId, "TokenId");

            m_session = session;
            m_TokenId = tokenId;
        }

        public TokenSession(ReaderSession session, string tokenId, IApplet applet)
            : this(session, tokenId)
        {
            SYRERIX.Common.Helpers.CheckNull(applet, "Applet");
            m_Applet = applet;
        }

        /// <summary>
        /// The source session gives up its reader session, so only the new session disposes it.
        /// </summary>
        public TokenSession(TokenSession session, string tokenId, IApplet applet)
            : this(session.DetachSession(), tokenId, applet) { }

        public ReaderSession Session
        {
            get
            {
                return m_session;
            }
        }
        
        public IApplet Applet
        {
            get
            {
                return m_Applet;
            }
        }

        public string TokenId
        {
            get
            {
                return m_TokenId;
            }
        }

        /// <summary>
        /// Transfers ownership: the field is cleared so this object's Dispose skips the returned
        /// session, which the caller must dispose.
        /// </summary>
        internal ReaderSession DetachSession()
        {
            ReaderSession session = m_session;
            m_session = null;
            return session;
        }

        public virtual void Dispose()
        {
            // The m_Disposed flag makes repeated calls harmless; a detached session is null here
            // and is left alone.
            if (m_Disposed == false)
            {
                if (m_session != null)
                {
                    m_session.Dispose();
                }

                m_Disposed = true;
            }
        }
    }
}
