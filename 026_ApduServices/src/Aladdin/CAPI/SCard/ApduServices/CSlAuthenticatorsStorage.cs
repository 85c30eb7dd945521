using System;
using Aladdin.SecureLogon;

namespace Aladdin.CAPI.SCard.ApduServices
{
    // Storage of the secure logon profiles on the token. The record layout of the profiles in the
    // applet's files was in the native libapdu and is not in the sources, so every access ends in
    // NotSupportedException.
    public partial class CSlAuthenticatorsService
    {
        public virtual void Select()
        {
            m_log.Debug("Function 'virtual void Select()' begin");
        }

        public virtual void DeleteAuthenticator(ISlAuthenticator auth)
        {
            m_log.Debug("Function 'virtual void DeleteAuthenticator(ISlAuthenticator^ auth)' begin");
            throw new NotSupportedException();
        }

        private ISlAuthenticator[] EnumerateAuthenticators() { throw new NotSupportedException(); }

        private void WriteNewAuthenticator(CSlAuthenticator auth) { throw new NotSupportedException(); }

        private void WriteExistingAuthenticator(ISlAuthenticator auth, bool isDefault) { throw new NotSupportedException(); }

        private UInt16 GetUnusedFileName() { throw new NotSupportedException(); }

        private byte[] GetAuthenticatorPassword(UInt16 id) { throw new NotSupportedException(); }
    }
}
