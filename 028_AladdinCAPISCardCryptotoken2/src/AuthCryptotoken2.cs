/*
 * Drives PIN login and PIN management for the GOST2 applet through three PKCS#11 login protocols:
 * user, admin (also carrying the PUK) and digital signature PIN. Callers first choose
 * authenticators with SelectAuthObject, which adds protocols to m_active_authenticators in call
 * order. Authenticate then opens a session and runs each chosen protocol in that order, and
 * ChangeAuthData uses the first chosen protocol to decide which PIN change is allowed. Both
 * methods reject a selection unless it is a single authenticator or starts with User followed by
 * DSPIN. AutheticatorPolicy is a separate holder of PIN complexity settings.
 */
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.CAPI.SCard.PCSC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    internal class AuthCryptotoken2 : JcPkcs11Auth
    {
        /// <summary>
        /// Third login protocol, built on the same module as the user and admin protocols, used for
        /// the digital signature PIN.
        /// </summary>
        protected CPkcs11LoginProtocol m_Pkcs11LoginProtocol_ContextSpecific;

        public AuthCryptotoken2() : base(JcAppletEnum.modelGost2)
        {
            m_Pkcs11LoginProtocol_ContextSpecific = new CPkcs11LoginProtocol(m_Module);
        }

        public AuthCryptotoken2(ReaderSession readerSession)
            : base(readerSession, JcAppletEnum.modelGost2)
        {
            m_Pkcs11LoginProtocol_ContextSpecific = new CPkcs11LoginProtocol(m_Module);
        }

        public virtual IAuthProtocol[] GetAuthenticators()
        {
            // Returns all three protocols whether or not they were selected.
            var authenti = new List<CPkcs11LoginProtocol>
            {
                m_Pkcs11LoginProtocol_User,
                m_Pkcs11LoginProtocol_Admin,
                m_Pkcs11LoginProtocol_ContextSpecific
            };

            return authenti.ToArray();
        }

        /// <summary>
        /// Device pin code for applet Cryptotoken2
        /// </summary>
        public override void SetPin(String pin, TAuthType pinType)
        {
            switch (pinType)
            {
                case TAuthType.DSPIN:

                    // The slot is found from the reader name and this applet's model; this call
                    // needs no open session or prior login.
                    uint slot = JcPkcs11Module.FindModelSlot(ReaderSessionObject.Reader.Name, this.JcAppletType);

                    try
                    {
                        JcPkcs11Module.Cryptotoken2.SetSignaturePIN(slot, pin);
                    }
                    catch (Aladdin.CAPI.PKCS11.PKCS11Exception e)
                    {

                        // This one error code becomes PinHasAlreadySetException; every other
                        // PKCS#11 error is rethrown unchanged.
                        if ((uint)e.ErrorCode == 0x80000011)
                        {
                            throw new PinHasAlreadySetException();
                        }
                        throw;
                    }
                    break;

                default:
                    // Only the digital signature PIN can be set here; every other type throws.
                    throw new NotSupportedException();
            }
        }

        public override void SelectAuthObject(TAuthType authType, Authentication authObj)
        {
            switch (authType)
            {
                case TAuthType.User:

                    m_Pkcs11LoginProtocol_User.SetAuthenticator(TAuthType.User, authObj);

                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_User);

                    break;

                case TAuthType.Admin:

                    m_Pkcs11LoginProtocol_Admin.SetAuthenticator(TAuthType.Admin, authObj);

                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_Admin);

                    break;

                case TAuthType.PUK:

                    // PUK shares the admin protocol object, tagged with the PUK type instead of
                    // Admin.
                    m_Pkcs11LoginProtocol_Admin.SetAuthenticator(TAuthType.PUK, authObj);

                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_Admin);

                    break;

                case TAuthType.DSPIN:

                    // The signature PIN gets its own protocol so it can run after a User login in
                    // the same Authenticate call.
                    m_Pkcs11LoginProtocol_ContextSpecific.SetAuthenticator(TAuthType.DSPIN, authObj);

                    m_active_authenticators.Add(m_Pkcs11LoginProtocol_ContextSpecific);

                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Устанавливает по значение новое значение аутентификатора
        /// </summary>
        public override void ChangeAuthData(TAuthType authType, string newAuthData)
        {
            m_log.Debug("void CryptotokenAuth.ChangeAuthData(TAuthType authType, String newAuthData)");
            m_log.Debug(String.Format("AuthType: {0}", authType.ToString()));

            if (m_active_authenticators.Count == 0)
            {
                throw new AuthenticationException(CommonMessage.E_NO_AUTHENTICATORS_SELECTED);
            }

            if (CheckCombiantionAuthenticators())
            {
                throw new AuthenticationException(Aladdin.CAPI.SCard.Cryptotoken2.Localization.Message.E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES);
            }

            // The first selected authenticator is the logged-in role and decides which change is
            // permitted; with User then DSPIN selected, loginAuth is the User protocol.
            CPkcs11LoginProtocol loginAuth = m_active_authenticators.First() as CPkcs11LoginProtocol;

            // Если протокол аутентификации не задан (не должно происходить)
            if (loginAuth.AuthType == TAuthType.NotDefined)
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(CommonMessage.E_NO_AUTH_TYPE_SELECTED);
            }

            switch (loginAuth.AuthType)
            {
                case TAuthType.Admin:

                    switch (authType)
                    {
                        case TAuthType.Admin:
                            // Changes the admin PIN over the current session, using the old PIN
                            // stored in the selected protocol.
                            m_Module.SetPIN(Pkcs11Session, loginAuth.GetPin(), newAuthData);
                            break;

                        case TAuthType.PUK:
                            // Setting the PUK needs only the new value, sent to the slot found for
                            // this reader and model.
                            UInt32 slot = (m_Module as JcModule).FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelGost2);
                            (m_Module as JcModule).Cryptotoken2.SetPUK(slot, newAuthData);
                            break;

                        default:
                            throw new System.ComponentModel.InvalidEnumArgumentException(String.Format(CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA,
                                loginAuth.AuthType.ToString(),
                                authType.ToString()));
                    }
                    break;

                case TAuthType.User:

                    switch (authType)
                    {
                        case TAuthType.User:
                            m_Module.SetPIN(Pkcs11Session, loginAuth.GetPin(), newAuthData);
                            break;

                        case TAuthType.DSPIN:
                            UInt32 slot = (m_Module as JcModule).FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelGost2);

                            // Takes the old signature PIN from the selected DSPIN protocol; First
                            // throws InvalidOperationException when DSPIN was not selected, so
                            // User and DSPIN must be selected together for this change.
                            CPkcs11LoginProtocol cpkcsAuth = m_active_authenticators.First(p => (p as CPkcs11LoginProtocol).AuthType == TAuthType.DSPIN) as CPkcs11LoginProtocol;

                            (m_Module as JcModule).Cryptotoken2.ChangeSignaturePIN(slot, cpkcsAuth.GetPin(), newAuthData);
                            break;

                        default:
                            throw new System.ComponentModel.InvalidEnumArgumentException(String.Format(CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA,
                                loginAuth.AuthType.ToString(),
                                authType.ToString()));
                    }
                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(CommonMessage.E_NO_AUTH_TYPE_SELECTED);
            }
        }

        /// <summary>
        /// Unblocking is a PUK login: the selection is cleared, the given PIN is selected as PUK
        /// and authenticated, then the selection is cleared again so the PUK is not left selected
        /// for later calls.
        /// </summary>
        public override void UnblockUserByPin(string adminPin)
        {
            this.AuthReset();
            this.SelectAuthObject(TAuthType.PUK, new PasswordAuthentication(adminPin));
            this.Authenticate();
            this.AuthReset();
        }

        public override void Authenticate()
        {
            // Если не задано ни одного аутентификатора
            if (m_active_authenticators.Count == 0)
            {
                throw new AuthenticationException(CommonMessage.E_NO_AUTHENTICATORS_SELECTED);
            }

            if (CheckCombiantionAuthenticators())
            {
                throw new AuthenticationException(Aladdin.CAPI.SCard.Cryptotoken2.Localization.Message.E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES);
            }

            // The session is opened before the loop because every selected protocol is handed this
            // same session.
            OpenSession(this.m_ReaderSession);

            // Protocols run in selection order, so for User plus DSPIN the user login runs before
            // the signature PIN step.
            foreach (CPkcs11LoginProtocol auth in m_active_authenticators)
            {
                // Устанавливаем сессию
                auth.Pkcs11Session = this.Pkcs11Session;

                // Запускаем запрос
                auth.RunSequence();
            }
        }

        /// <summary>
        /// Проверяем аутентификаторы на недопустимые комбинации
        /// </summary>
        private bool CheckCombiantionAuthenticators()
        {
            // Returns true for an invalid selection. A single Admin, PUK, User or DSPIN entry is
            // valid; otherwise the first entry must be User and the second DSPIN. Example: [User]
            // gives false, [User, DSPIN] gives false, [Admin, DSPIN] gives true.
            if (!(m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.Admin))
            {
                if (!(m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.PUK))
                {
                    if (!(m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.User))
                    {
                        if (!(m_active_authenticators.Count == 1 && (m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.DSPIN))
                        {
                            if (!((m_active_authenticators.First() as CPkcs11LoginProtocol).AuthType == TAuthType.User
                                && (m_active_authenticators.ElementAt(1) as CPkcs11LoginProtocol).AuthType == TAuthType.DSPIN))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Plain container for PIN complexity rules; its setters do no validation and nothing in this
    /// class enforces the values.
    /// </summary>
    internal class AutheticatorPolicy : IAutheticatorPolicy
    {
        public bool UseUpperCaseLetters { get; set; }
        public bool UseLowerCaseLetters { get; set; }
        public bool UseDigits { get; set; }
        public bool UseSpecial { get; set; }
        public bool MustBeChanged { get; set; }

        /// <summary>
        /// Минимальнная длина любого PIN-кода - 6 символов.
        /// В нулевом минимально требуемом значении соответственно 6 символов.
        /// Минимально требуемая длина должна быть взята суммой уже установленного значения в MinPinLengthAddition.
        /// Таким образом, если MinPinLengthAddition = 5, то любой PIN-код должен иметь длну не менее 11 символов.
        /// </summary>
        public uint MinLengthAddition { get; set; }
    }
}
