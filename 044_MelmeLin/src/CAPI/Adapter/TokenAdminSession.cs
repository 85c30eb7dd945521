/*
 * Token session that also holds the applet authentication used for administrative work and resets
 * it when disposed.
 */
using Helpers = MelmeLin.Common.Helpers;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PCSC;

namespace MelmeLin.CAPI.Adapter
{
    public class TokenAdminSession : TokenSession
    {
        private readonly IAppletAuth _appletAuth;

        public TokenAdminSession(ReaderSession session, string tokenId, IApplet applet, IAppletAuth appletAuth)
            :base (session, tokenId)
        {
            SYRERIX.Common.Helpers.CheckNull(applet, "Applet");
            SYRERIX.Common.Helpers.CheckNull(appletAuth, "AppletAuth");
            
            m_Applet = applet;
            _appletAuth = appletAuth;
        }

        /// <summary>
        /// Takes over the reader session of an existing session, which leaves that session holding
        /// none, so disposing it will not close the shared reader session.
        /// </summary>
        public TokenAdminSession(TokenSession session, string tokenId, IApplet applet, IAppletAuth appletAuth)
            : this(session.DetachSession(), tokenId, applet, appletAuth) { }
        
        public IAppletAuth AppletAuth
        {
            get
            {
                return _appletAuth;
            }
        }
        
        public override void Dispose()
        {
            if (_appletAuth != null)
            {
                // Authentication is reset before base disposal closes the reader session.
                _appletAuth.AuthReset();
            }
            
            base.Dispose();
        }
    }
}
