/*
 * Adapts a PKCS#11 module to the applet authentication interfaces. Callers choose a user or admin
 * login protocol with SelectAuthObject, then Authenticate opens a session on the reader and runs
 * that one protocol, and ChangeAuthData changes a PIN through the session. Both protocols are
 * built once over the base service's module. The selected one is kept in a list that AuthReset and
 * ClearAuthObjects empty. Login turns a two-entry name/value exchange into a module login, while
 * SetPin and both unblock methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;

using Aladdin.Logging;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11.Localization;

namespace Aladdin.CAPI.SCard.PKCS11
{
    public class CPkcs11Auth : AppSessionService, IAppletAuth, IAppletService, IAppletServiceDescription
    {
        /// <summary>
        /// Both protocol objects are created in the constructors over the same module and reused
        /// for every selection.
        /// </summary>
        protected CPkcs11LoginProtocol m_Pkcs11LoginProtocol_User;
        protected CPkcs11LoginProtocol m_Pkcs11LoginProtocol_Admin;

        /// <summary>
        /// Holds at most one protocol, because SelectAuthObject clears it before adding.
        /// </summary>
        protected List<IAuthProtocol> m_active_authenticators;

        /// <summary>
        /// Only the entry count is checked, so two "PIN" entries pass: the last PIN wins and the
        /// user type stays at its User default.
        /// </summary>
        protected void Login(List<INamedData> exchangeData)
        {
            string pin = null;
            UserType userType = UserType.User;

            if (exchangeData.Count != 2)
                throw new ArgumentException(
                    string.Format(Message.E_ARRAY_SIZE_IS_NOT_VALID, 2));

            foreach(INamedData namedData in exchangeData)
            {
                switch (namedData.Name())
                {
                    case ("PIN"): pin = namedData.Value(); break;
                    case ("TAuthType"): userType = ToUserType(TAuthTypeParse(namedData.Value())); break;
                    default: throw new ArgumentException(Message.E_COLLECTION_HAS_UNEXPECTED_ELEM);
                }
            }

            // Uses the current Pkcs11Session, so a session must already be open; the user type is
            // passed as its numeric PKCS#11 value.
            m_Module.Login(Pkcs11Session, (uint)userType, pin);
        }

        public virtual void SetPin(string pin, TAuthType pinType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "user" or "Both" throws ArgumentException.
        /// </summary>
        protected TAuthType TAuthTypeParse(string enumValue)
        {
            switch (enumValue)
            {
                case "User": return TAuthType.User;
                case "Admin": return TAuthType.Admin;
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Admin maps to the PKCS#11 security officer, and any other value, including Both, throws.
        /// </summary>
        protected UserType ToUserType(TAuthType enAuthType)
        {
            switch (enAuthType)
            {
                case TAuthType.Admin: 
                    return UserType.SecurityOfficer;
                case TAuthType.User: 
                    return UserType.User;
                default: 
                    throw new InvalidEnumArgumentException();
            }
        }

        #region Constructor

        /// <summary>
        /// With no reader session, Authenticate and ChangeAuthData would have no reader to work
        /// with until one is supplied.
        /// </summary>
        public CPkcs11Auth(string strDllName) : this(strDllName, (ReaderSession)null) { }

        public CPkcs11Auth(Module module) : this(module, (ReaderSession)null) { }

        public CPkcs11Auth(string strDllName, ReaderSession readerSession) : 
            base(strDllName, readerSession) 
        {
            // The user and admin protocols differ only in the authenticator later set on them.
            m_Pkcs11LoginProtocol_User = new CPkcs11LoginProtocol(m_Module);
            m_Pkcs11LoginProtocol_Admin = new CPkcs11LoginProtocol(m_Module);

            m_active_authenticators = new List<IAuthProtocol>();
        }

        public CPkcs11Auth(Module module, ReaderSession readerSession) : 
            base(module, readerSession) 
        {
            m_Pkcs11LoginProtocol_User = new CPkcs11LoginProtocol(m_Module);
            m_Pkcs11LoginProtocol_Admin = new CPkcs11LoginProtocol(m_Module);

            m_active_authenticators = new List<IAuthProtocol>();
        }

        #endregion

        #region IAppletService

        public virtual string DisplayName(CultureInfo culture)
        {
            return "PKCS11 authentication";
        }

        public virtual Type ServiceType
        {
            get { return typeof(CPkcs11Auth); }
        }

        /// <summary>
        /// The service acts as its own description, so DisplayName and ServiceType answer for it.
        /// </summary>
        public override IAppletServiceDescription Description { get { return this; } }

        /// <summary>
        /// Selecting needs no action here; sessions are opened in Authenticate.
        /// </summary>
        public override void Select()
        {
        }

        #endregion


        #region IAuth

        /// <summary>
        /// Always returns the user protocol, then the admin one, whatever is currently selected.
        /// </summary>
        public virtual IAuthProtocol[] GetAuthenticators()
        {
            return new List<CPkcs11LoginProtocol>() { 
                m_Pkcs11LoginProtocol_User, 
                m_Pkcs11LoginProtocol_Admin 
            }.ToArray();
        }

        public virtual void SelectAuthObject(TAuthType authType, Authentication authObj)
        {
            // Clearing first keeps only the newest selection active.
            m_active_authenticators.Clear();
            switch (authType)
            {
                case TAuthType.User: 
                    m_Pkcs11LoginProtocol_User.SetAuthenticator(authType, authObj);
                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_User);
                    break;
                
                case TAuthType.Admin: 
                    m_Pkcs11LoginProtocol_Admin.SetAuthenticator(authType, authObj);
                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_Admin);
                    break;

                // Both is served by the admin protocol, but the protocol receives Both as its
                // type.
                case TAuthType.Both:
                    m_Pkcs11LoginProtocol_Admin.SetAuthenticator(authType, authObj);
                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_Admin);
                    break;

                default: 
                    throw new InvalidEnumArgumentException();
            }
        }

        public virtual void ClearAuthObjects()
        {
            m_active_authenticators.Clear();
        }

        public virtual void ChangeAuthData(TAuthType authType, string newAuthData)
        {
            uint slotId = m_Module.GetSlotIdByReaderName(m_ReaderSession.Reader.Name);
            m_Module.GetTokenInfo(slotId);

            m_log.Debug(String.Format("AuthType: {0}", authType.ToString()));
            // Exactly one protocol must be active before a PIN can change.
            if (m_active_authenticators.Count == 0)
                throw new AuthenticationException(Message.E_NO_AUTHENTICATORS_SELECTED);

            if (m_active_authenticators.Count > 1)
                throw new AuthenticationException(Message.E_TOO_MANY_AUTHENTICATORS_SELECTED);

            CPkcs11LoginProtocol login = m_active_authenticators[0] as CPkcs11LoginProtocol;

            // With admin selected, a User target calls InitPIN to set the user PIN without the old
            // one, while an Admin target changes the admin PIN using the PIN stored in the
            // protocol.
            if (login.AuthType == TAuthType.Admin)
            {
                if (authType == TAuthType.User)
                {
                    m_log.Debug(String.Format("Try init new pin"));
                    m_Module.InitPIN(Pkcs11Session, newAuthData);
                }
                else if (authType == TAuthType.Admin)
                    m_Module.SetPIN(Pkcs11Session, GetPinFromProtocol(login), newAuthData);
                else
                    throw new InvalidEnumArgumentException(Message.E_NO_DATA_TYPE_SELECTED);
            }
            else
                if (login.AuthType == TAuthType.User)
                    m_Module.SetPIN(Pkcs11Session, GetPinFromProtocol(login), newAuthData);
                else
                    throw new InvalidEnumArgumentException(Message.E_NO_AUTH_TYPE_SELECTED);
        }

        private string GetPinFromProtocol(CPkcs11LoginProtocol protocol)
        {
            return protocol.GetPin();
        }

        /// <summary>
        /// Opens the session before handing it to the protocol, because RunSequence logs in through
        /// it; with no protocol selected, the method returns without doing anything.
        /// </summary>
        public virtual void Authenticate()
        {
            if (m_active_authenticators.Count == 1)
            {
                OpenSession(m_ReaderSession);
                (m_active_authenticators.First() as CPkcs11LoginProtocol).Pkcs11Session = this.Pkcs11Session;
                m_active_authenticators.First().RunSequence();
            }
            else if (m_active_authenticators.Count >= 2)
                throw new AuthenticationException(Message.E_TOO_MANY_AUTH_PROTOCOLS_IS_SELECTED);
        }

        /// <summary>
        /// Closes the session before dropping the selection, so the next Authenticate opens a new
        /// one.
        /// </summary>
        public virtual void AuthReset()
        {
            CloseSession();
            m_active_authenticators.Clear();
        }


        /// <summary>
        /// Unblocking is not offered through this service.
        /// </summary>
        public virtual void UnblockUserByPin(string adminPin)
        {
            throw new NotSupportedException();
        }

        public virtual void UnblockUserByChallResp(string adminPin)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
