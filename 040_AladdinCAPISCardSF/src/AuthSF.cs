/*
 * Manages authentication against a smart card's SF applet through PKCS#11. SelectAuthObject arms
 * either the base user login protocol or the SF login protocol (for Admin or PUK) and appends it
 * to the shared active list. Authenticate and ChangeAuthData both require that list to hold
 * exactly one protocol of type User, Admin or PUK. Authenticate opens the session and runs that
 * protocol's login sequence. ChangeAuthData uses the selected protocol's PIN to set a new PIN or,
 * for PUK, writes the PUK through the module's Cryptotoken2 interface.
 */
using System;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using System.Diagnostics;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.SF.Localization;
using Aladdin.CAPI.SCard.Localization;
using System.ComponentModel;

namespace Aladdin.CAPI.SCard.SF
{
    internal class AuthSF : JcPkcs11Auth
    {
        /// <summary>
        /// This one object receives both Admin and PUK authenticators through SetAuthenticator; the
        /// user login uses the base class protocol.
        /// </summary>
        protected CPkcs11LoginProtocol m_SfLoginProtocol_Admin = null;
        public AuthSF() : base(JcAppletEnum.modelSF)
        {
            // Uses the module held by the base class, so it talks to the same PKCS#11 module as
            // the user protocol.
            m_SfLoginProtocol_Admin = new SfLoginProtocol(m_Module);
        }
        public AuthSF(ReaderSession readerSession)
            : base(readerSession, JcAppletEnum.modelSF)
        {
            m_SfLoginProtocol_Admin = new SfLoginProtocol(m_Module);
        }        
        public override IAuthProtocol[] GetAuthenticators()
        {
            // The user protocol comes first and the Admin/PUK protocol second.
            IAuthProtocol[] ret = new IAuthProtocol[] { m_Pkcs11LoginProtocol_User, m_SfLoginProtocol_Admin }.ToList().ToArray();
            return ret;
        }
        /// <summary>
        /// Each call appends to m_active_authenticators without removing anything, so two
        /// selections leave two entries and later checks reject the combination.
        /// </summary>
        public override void SelectAuthObject(TAuthType authType, Authentication authObj)
        {
            switch (authType)
            {
                case TAuthType.User:
                    m_Pkcs11LoginProtocol_User.SetAuthenticator(TAuthType.User, authObj);
                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_User);
                    break;
                case TAuthType.Admin:
                    m_SfLoginProtocol_Admin.SetAuthenticator(TAuthType.Admin, authObj);
                    m_active_authenticators.Add(m_SfLoginProtocol_Admin);
                    break;
                case TAuthType.PUK:
                    m_SfLoginProtocol_Admin.SetAuthenticator(TAuthType.PUK, authObj);
                    m_active_authenticators.Add(m_SfLoginProtocol_Admin);
                    break;
                default:
                    // NotDefined and any other value land here.
                    throw new InvalidEnumArgumentException();
            }
        }
        public override void ChangeAuthData(TAuthType authType, String newAuthData)
        {
            m_log.Debug("void AuthSF.ChangeAuthData(TAuthType authType, String newAuthData)");
            uint slotID = (uint)m_Module.GetSlotIdByReaderName(ReaderSessionObject.Reader.Name);
            m_Module.GetTokenInfo(slotID);
            m_log.Debug(String.Format("AuthType: {0}", authType.ToString()));
            // These are the same preconditions as Authenticate: something selected, and exactly
            // one valid authenticator.
            if (m_active_authenticators.Count == 0)
            {
                throw new AuthenticationException(CommonMessage.E_NO_AUTHENTICATORS_SELECTED);
            }
            if (CheckCombiantionAuthenticators())
            {
                throw new AuthenticationException(Message.E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES);
            }
            // The combination check leaves exactly one entry, so First returns the selected
            // protocol.
            CPkcs11LoginProtocol loginProtocol = (m_active_authenticators.First() as CPkcs11LoginProtocol);
            if (loginProtocol.AuthType == TAuthType.NotDefined)
            {
                throw new InvalidEnumArgumentException(CommonMessage.E_NO_AUTH_TYPE_SELECTED);
            }
            // The selected login type limits what may change. A User selection may change only the
            // user PIN. An Admin selection may change the admin PIN or the PUK. A PUK selection
            // falls to default and is rejected.
            switch (loginProtocol.AuthType)
            {
                case TAuthType.User:                                                                            
                    switch (authType)
                    {
                        case TAuthType.User:                                                                                                
                            // The selected protocol's current PIN is passed as the old value.
                            m_Module.SetPIN(Pkcs11Session, loginProtocol.GetPin(), newAuthData);                                                           
                            break;
                        default:
                            throw new InvalidEnumArgumentException(
                                String.Format(
                                    CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA, 
                                    loginProtocol.AuthType.ToString(), authType.ToString()));
                    }
                    break;
                case TAuthType.Admin:
                    switch (authType)
                    {
                        case TAuthType.Admin:
                            m_Module.SetPIN(Pkcs11Session, loginProtocol.GetPin(), newAuthData);                                                                               
                            break;
                        case TAuthType.PUK:
                            // The PUK is set through Cryptotoken2, not PKCS#11 SetPIN, on the slot
                            // found for the SF model on this reader; the admin PIN is not passed
                            // here.
                            uint sfSlotID = (m_Module as JcModule).FindModelSlot(m_ReaderSession.Reader.Name, JcAppletEnum.modelSF);
                            (m_Module as JcModule).Cryptotoken2.SetPUK(sfSlotID, newAuthData);
                            break;
                        default:
                            throw new InvalidEnumArgumentException(
                                    String.Format(
                                    CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA,
                                    loginProtocol.AuthType.ToString(), authType.ToString()));                            
                    }
                    break;
                default:
                    throw new InvalidEnumArgumentException(CommonMessage.E_NO_AUTH_TYPE_SELECTED);
            }
        }
        /// <summary>
        /// Supplies adminPin as the PUK authenticator and runs Authenticate with it. If
        /// Authenticate throws, the trailing AuthReset does not run.
        /// </summary>
        public override void UnblockUserByPin(String adminPin)
        {
            AuthReset();
            SelectAuthObject(TAuthType.PUK, new PasswordAuthentication(adminPin));
            Authenticate();
            AuthReset();
        }
        public override void Authenticate()
        {
            if (m_active_authenticators.Count == 0)
            {
                throw new AuthenticationException(CommonMessage.E_NO_AUTHENTICATORS_SELECTED);
            }
            if (CheckCombiantionAuthenticators())
            {
                throw new AuthenticationException(Message.E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES);
            }
            // The session must be open before the loop, because each protocol is given
            // Pkcs11Session before it runs its login sequence.
            OpenSession(m_ReaderSession);
            foreach (CPkcs11LoginProtocol proto in m_active_authenticators)
            {
                proto.Pkcs11Session = Pkcs11Session;
                proto.RunSequence();
            }
        }
        /// <summary>
        /// Returns true when the selection is invalid. That means anything other than exactly one
        /// authenticator whose type is Admin, PUK or User, such as two entries or one entry with
        /// NotDefined.
        /// </summary>
        private Boolean CheckCombiantionAuthenticators()
        {
            if (m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.Admin)
            {
                return false;
            }
            if (m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.PUK)
            {
                return false;
            }
            if (m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.User)
            {
                return false;
            }
            return true;
        }
    }
}
