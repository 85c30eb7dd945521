/*
 * Changes and unblocks PINs on a token through a PKCS#11 module wrapper, on top of a base PKCS#11
 * authenticator. Both operations find the token's slot from the reader name of the current session
 * and read the token info to learn whether the user PIN is locked. ChangeAuthData needs exactly
 * one authenticator to have been selected beforehand, and picks InitPIN or SetPIN by that
 * authenticator's role. UnblockUserByPin logs in as admin on its own and resets authentication
 * before and after.
 */
using System;
using System.ComponentModel;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.RuToken.Localization;

namespace Aladdin.CAPI.SCard.RuToken
{
    ///////////////////////////////////////////////////////////////////////////////
    // COMMON INTERFACE
    ///////////////////////////////////////////////////////////////////////////////
    public abstract class CBaseRtPkcs11Auth : CPkcs11Auth
    {
        /// <summary>
        /// Module wrapper used for slot lookup, token info and every PIN call; set by both
        /// constructors.
        /// </summary>
        protected readonly CBaseRtPkcs11Module m_rtpkcs11_module;

        public CBaseRtPkcs11Auth(CBaseRtPkcs11Module rtpkcs11_module) : base(rtpkcs11_module.ModuleName)
        {
            m_rtpkcs11_module = rtpkcs11_module;
        }
        /// <summary>
        /// Same as above, but also hands an existing reader session to the base class.
        /// </summary>
        public CBaseRtPkcs11Auth(CBaseRtPkcs11Module rtpkcs11_module, ReaderSession reader_session)
            : base(rtpkcs11_module.ModuleName, reader_session)
        {
            m_rtpkcs11_module = rtpkcs11_module;
        }

        ///////////////////////////////////////////////////////////////////////////
        // ЗАМЕНИТЬ ПАРОЛЯ ПОЛЬЗОВАТЕЛЯ И ОРГАНИЗАЦИИ
        ///////////////////////////////////////////////////////////////////////////
        public override void ChangeAuthData(TAuthType authType, string newAuthData)
        {
            // Token info is read fresh on each call, so the locked flag reflects the token's
            // current state.
            uint SlotId = m_rtpkcs11_module.GetSlotIdByReaderName(m_ReaderSession.Reader.Name);
            TokenInfo tokenInfo = m_rtpkcs11_module.GetTokenInfo(SlotId);
            m_log.Debug(String.Format("AuthType: {0}", authType.ToString()));

            // Exactly one active authenticator is required; its role, not the requested authType,
            // chooses the branch below.
            if (m_active_authenticators.Count == 0)
                throw new AuthenticationException(Message.E_NO_AUTHENTICATORS_SELECTED);
            if (m_active_authenticators.Count > 1)
                throw new AuthenticationException(Message.E_TOO_MANY_AUTHENTICATORS_SELECTED);

            CPkcs11LoginProtocol protocol = m_active_authenticators[0] as CPkcs11LoginProtocol;

            switch (protocol.AuthType)
            {
                case TAuthType.Admin:
                    {
                        // Admin setting the user PIN: a locked user PIN is unblocked first, then
                        // InitPIN sets the new value without needing the old one.
                        if (authType == TAuthType.User)
                        {
                            if (tokenInfo.UserPinLocked)
                            {
                                m_log.Debug("Try unblock user pin");
                                m_rtpkcs11_module.UnblockUserPin(Pkcs11Session);
                            }
                            m_log.Debug("Try init new pin");
                            m_rtpkcs11_module.InitPIN(Pkcs11Session, newAuthData);
                            return;
                        }

                        // Admin changing its own PIN passes the current PIN, taken from the login
                        // protocol, as the old value.
                        if (authType == TAuthType.Admin) { m_rtpkcs11_module.SetPIN(Pkcs11Session, GetPinFromProtocol(protocol), newAuthData); return; }
                        throw new InvalidEnumArgumentException(Message.E_NO_DATA_TYPE_SELECTED);
                    }

                // A user session always changes its own PIN, whatever authType was requested.
                case TAuthType.User: { m_rtpkcs11_module.SetPIN(Pkcs11Session, GetPinFromProtocol(protocol), newAuthData); return; }

                default: throw new InvalidEnumArgumentException(Message.E_NO_AUTH_TYPE_SELECTED);
            }

        }

        private string GetPinFromProtocol(CPkcs11LoginProtocol protocol)
        {
            return protocol.GetPin();
        }

        ///////////////////////////////////////////////////////////////////////////
		// РАЗБЛОКИРОВКА ПОЛЬЗОВАТЕЛЯ ПО ПАРОЛЮ АДМИНИСТРАТОРА
		///////////////////////////////////////////////////////////////////////////
		public override void UnblockUserByPin(string adminPin)
		{
            uint SlotId = m_rtpkcs11_module.GetSlotIdByReaderName(m_ReaderSession.Reader.Name);
            TokenInfo tokenInfo = m_rtpkcs11_module.GetTokenInfo(SlotId);
            // If the user PIN is not locked, nothing is done and no login takes place.
            if (tokenInfo.UserPinLocked)
            {
                // Clearing earlier selections leaves the admin authenticator as the only one; the
                // final reset drops the admin login again.
                AuthReset();
                SelectAuthObject(TAuthType.Admin, new PasswordAuthentication(adminPin));
                Authenticate();
                m_log.Debug("Try unblock user pin");
                m_rtpkcs11_module.UnblockUserPin(Pkcs11Session);
                AuthReset();
            }
        }
    }

}
