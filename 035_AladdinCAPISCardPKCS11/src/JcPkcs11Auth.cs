using System;
using System.ComponentModel;
using System.Linq;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11.Localization;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Functionality for PKCS#11 tokens supporting several applets
    /// </summary>
    public class JcPkcs11Auth : CPkcs11Auth
    {
        private JcAppletEnum m_JcAppletType;

        protected JcAppletEnum JcAppletType
        {
            get
            {
                return m_JcAppletType;
            }
        }

        /// <summary>
        /// Can be used in inherited classes
        /// </summary>
        protected JcModule JcPkcs11Module
        {
            get
            {
                return (JcModule)m_Module;
            }
        }

        /// <summary>
        /// Constructor. Only JavaCard PKCS#11 module can be used.
        /// </summary>
        /// <param name="jcAppletType">applet type</param>
        public JcPkcs11Auth(JcAppletEnum jcAppletType)
            : base(new JcModule())
        {
            m_JcAppletType = jcAppletType;
        }

        /// <summary>
        /// Constructor. Only JavaCard PKCS#11 module can be used.
        /// </summary>
        /// <param name="readerSession">Reader session</param>
        /// <param name="jcAppletType">Applet type</param>
        public JcPkcs11Auth(ReaderSession readerSession, JcAppletEnum jcAppletType)
            : base(new JcModule(), readerSession)
        {
            m_JcAppletType = jcAppletType;
        }

        /// <summary>
        /// Select slot with applet and open session
        /// </summary>
        public override uint OpenSession(IReaderSession readerSession)
        {
            // The slot is chosen by reader name and applet type, so a token with several applets
            // opens a session on the slot of the applet this instance was built for.
            uint slot_id = (m_Module as JcModule).FindModelSlot(readerSession.Reader.Name, JcAppletType);
            // The cast to JcModule holds because both constructors always pass a new JcModule to
            // the base class.
            Pkcs11Session = m_Module.OpenSession(slot_id, 2u);
            return Pkcs11Session;
        }

        /// <summary>
        /// Change auth data that was set up by "Select" method.
        ///
        /// Usually Authenticator selected on previous step.
        /// </summary>
        /// <param name="authType">type of selected authenticator</param>
        /// <param name="newAuthData">new user's authentication data</param>
        public override void ChangeAuthData(TAuthType authType, string newAuthData)
        {
            m_log.Debug("void CryptotokenAuth.ChangeAuthData(TAuthType authType, String newAuthData)");
            m_log.Debug(string.Format("AuthType: {0}", authType));
            // check authenticators
            if (m_active_authenticators.Count == 0)
            {
                throw new AuthenticationException(Message.E_NO_AUTHENTICATORS_SELECTED);
            }
            // Exactly one active authenticator is required, so the PIN being changed belongs to a
            // single, unambiguous login.
            if (m_active_authenticators.Count >= 2)
            {
                throw new AuthenticationException(Message.E_TOO_MANY_AUTHENTICATORS_SELECTED);
            }
            IAuthProtocol active_authenticator = m_active_authenticators.First();
            CPkcs11LoginProtocol selected_authenticator = active_authenticator as CPkcs11LoginProtocol;
            // change PIN
            if (selected_authenticator.AuthType == TAuthType.NotDefined)
            {
                throw new InvalidEnumArgumentException(Message.E_NO_AUTH_TYPE_SELECTED);
            }
            // compare auth types
            if (selected_authenticator.AuthType != authType)
            {
                throw new InvalidEnumArgumentException(String.Format(CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA, selected_authenticator.AuthType, authType));
            }
            // The current PIN comes from the selected login and is sent with the new one, so the
            // session must already hold that login.
            m_Module.SetPIN(Pkcs11Session, selected_authenticator.GetPin(), newAuthData);
        }

        public override void UnblockUserByPin(string adminPin)
        {
            // Earlier selections are cleared first, so the administrator login is the only active
            // authenticator.
            AuthReset();
            SelectAuthObject(TAuthType.Admin, new PasswordAuthentication(adminPin));
            Authenticate();
            // Resetting again afterwards keeps the administrator login from staying active for
            // later calls.
            AuthReset();
        }
    }
}
