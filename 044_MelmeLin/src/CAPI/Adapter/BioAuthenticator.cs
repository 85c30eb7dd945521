/*
 * Authenticates against a card applet with a PIN, a fingerprint match, or both.
 * ValidateCredentials picks a path by the runtime type of the credential. A PIN goes straight to
 * the password function. Bio and PIN-plus-bio credentials are first matched by the applet's bio
 * service, which yields a ticket; the ticket, encoded with the PIN, is then passed to the password
 * function. Exceptions raised while matching are rethrown as CAPIAdapterException with specific
 * codes. The static CreateCredentials overloads build the three credential kinds that
 * ValidateCredentials accepts.
 */
using SYRERIX.Common.Tracing;
using Aladdin.CAPI.GUI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.LaserBio;
using MelmeLin.CAPI.Adapter.Bio;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI;

namespace MelmeLin.CAPI.Adapter
{
    /// <summary>
    /// Аутентификатор по биометрии.
    /// </summary>
    public class BioAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Applet-side biometric service; its matchFinger turns a match template into a ticket.
        /// </summary>
        IAppletBio m_BioService;
        /// <summary>
        /// Called with either the raw PIN or an encoded bio ticket; its return value becomes
        /// AuthResult.Data.
        /// </summary>
        PasswordFunction m_AuthFunction;
        IFingerInfo[] m_Info;
        AuthFactorType m_AuthType;
        AuthScope m_AuthScope;
        /// <summary>
        /// Fixed at InAdapter; the constructor never changes it.
        /// </summary>
        CredentialInputType m_CredentialInputType = CredentialInputType.InAdapter;

        internal BioAuthenticator(
            IAppletBio bioService,
            PasswordFunction function, IFingerInfo[] info,
            AuthFactorType authType
            )
        {
            m_BioService = bioService;
            m_AuthFunction = function;
            m_Info = info;
            m_AuthType = authType;
        }

        #region IAuthenticator Members

        /// <summary>
        /// Список отпечатков, используемых для аутентификации.
        /// </summary>
        public IFingerInfo[] Info
        {
            get { return m_Info; }
        }


        public AuthFactorType AuthType
        {
            get { return m_AuthType; }
        }


        public CredentialInputType CredentialInputType
        {
            get { return m_CredentialInputType; }
        }


        public AuthScope AuthScope
        {
            get { return m_AuthScope; }
        }


        public string AuthObjectName
        {
            get { return string.Empty; }
        }


        /// <summary>
        /// Types are tested in the order PinCredentials, BioCredentials, PinAndBioCredentials. A
        /// PIN-only credential skips fingerprint matching entirely and is handed straight to the
        /// password function.
        /// </summary>
        public IAuthResult ValidateCredentials(IAppletCredential credential)
        {
            if (credential is PinCredentials)
            {
                PinCredentials cred = credential as PinCredentials;
                return new AuthResult(m_AuthFunction(cred.Pin));
            }
            else if (credential is BioCredentials)
            {
                BioCredentials cred = credential as BioCredentials;
                // Bio-only input passes an empty string as the PIN to GetEncodedTicket.
                return ValidatePinAndBio(string.Empty, cred.MatchTemplate);
            }
            else if (credential is PinAndBioCredentials)
            {
                PinAndBioCredentials cred = credential as PinAndBioCredentials;
                return ValidatePinAndBio(cred.Pin, cred.MatchTemplate);
            }
            else
            {
                throw new System.InvalidCastException("Invalid credentials type");
            }
        }

        /// <summary>
        /// A null template is rejected before any card call. The cast to the concrete MatchTemplate
        /// means any other IMatchTemplate implementation raises InvalidCastException, which none of
        /// the catch clauses wrap.
        /// </summary>
        private IAuthResult ValidatePinAndBio(string pin, IMatchTemplate template)
        {
            IAuthResult result;
            if (template != null)
            {
                try
                {
                    var atemplate = ((MatchTemplate)template).InternalTemplate as IFingerMatchTemplate;
                    IBioTicket ticket = m_BioService.matchFinger(atemplate);
                    result = new AuthResult(m_AuthFunction(ticket.GetEncodedTicket(pin)));
                }
                catch (TemplateNotFoundException e)
                {
                    // Unlike the other mappings, this one also passes template.FingerIndex into
                    // the adapter exception.
                    throw new CAPIAdapterException(
                        CAPIAdapterException.E_EAP_CAPI_TEMPLATE_NOT_FOUND, e, template.FingerIndex);
                }
                catch (TemplateLockedException e)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TEMPLATE_LOCKED, e);
                }
                catch (BiometricAuthException e)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TEMPLATE_AUTH_FAILED, e);
                }
                catch (BiometricMatchException e)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERIC_TEMPLATE_MATCH_FAILED, e);
                }
            }
            else
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// The three overloads produce exactly the credential types ValidateCredentials accepts.
        /// The PIN-only one gets PinType User from the one-argument PinCredentials constructor.
        /// </summary>
        public static IAppletCredential CreateCredentials(string pin)
        {
            return new PinCredentials(pin);
        }

        public static IAppletCredential CreateCredentials(IMatchTemplate matchTemplate)
        {
            return new BioCredentials(matchTemplate);
        }

        public static IAppletCredential CreateCredentials(string pin, IMatchTemplate matchTemplate)
        {
            return new PinAndBioCredentials(pin, matchTemplate);
        }
    }
}
