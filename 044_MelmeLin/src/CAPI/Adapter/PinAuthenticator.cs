/*
 * Authenticates with a PIN by passing it to a password function and wrapping the returned object
 * in an AuthResult. For server scope, the credential's PIN type must match the authenticator's
 * own. A PKCS#11 "user already logged in" error is logged and treated as success with a null
 * result instead of failing. CreateCredentials builds the PinCredentials this authenticator
 * accepts.
 */
using log4net;

using Aladdin.CAPI;
using Interop = System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;


namespace MelmeLin.CAPI.Adapter
{
    using MelmeLin.Common.Crypto;
    using MelmeLin.Common.Tokens;
    using ILog = log4net.ILog;

    /// <summary>
    /// Аутентификатор по PIN-коду.
    /// </summary>
    public class PinAuthenticator : IAuthenticator
    {
        /// <summary>
        /// PKCS#11 return value CKR_USER_ALREADY_LOGGED_IN, the only PKCS11Exception code this
        /// class swallows.
        /// </summary>
        const uint CKR_USER_ALREADY_LOGGED_IN = 0x00000100;

        static readonly ILog logger = LogManager.GetLogger(typeof(PinAuthenticator));
        PasswordFunction m_PasswordFunction;

        public TokenAuthTypeExt PinType { get; private set; }

        internal PinAuthenticator(
            PasswordFunction function,
            CredentialInputType credentialInputType,
            AuthScope authScope,
            string authObjectName,
            TokenAuthTypeExt pinType = TokenAuthTypeExt.User
        )
        {
            m_PasswordFunction = function;
            this.CredentialInputType = credentialInputType;
            this.AuthScope = authScope;
            this.AuthObjectName = authObjectName;
            PinType = pinType;
        }

        #region IAuthenticator Members

        public AuthFactorType AuthType
        {
            get { return AuthFactorType.Pin; }
        }


        public CredentialInputType CredentialInputType { get; private set; }


        public AuthScope AuthScope { get; private set; }


        public string AuthObjectName { get; private set; }


        public IAuthResult ValidateCredentials(IAppletCredential credential)
        {
            PinCredentials cred = credential as PinCredentials;
            if (cred != null)
            {
                object result = null;
                // PinType only matters for server-scoped authentication; for any other scope, a
                // PIN credential of any type is accepted.
                if (AuthScope == AuthScope.Server)
                {
                    if (PinType != cred.PinType)
                    {
                        throw new System.ArgumentException();
                    }
                }
                try
                {
                    result = m_PasswordFunction(cred.Pin);
                }
                catch (Aladdin.CAPI.PKCS11.PKCS11Exception pe)
                {
                    // Every PKCS11Exception is logged with its code first. Codes other than
                    // already-logged-in are rethrown unchanged, while that one leaves result null.
                    logger.ErrorFormat("PKCS11 Exception. ErrorCode:'{0}'", pe.ErrorCode);
                    if (pe.ErrorCode != CKR_USER_ALREADY_LOGGED_IN)
                        throw;
                }
                return new AuthResult(result);
            }
            else
            {
                throw new System.InvalidCastException("Invalid credentials type");
            }
        }

        #endregion

        /// <summary>
        /// PinType defaults to User, the same default as the authenticator's, so credentials built
        /// with defaults pass the server-scope check.
        /// </summary>
        public static IAppletCredential CreateCredentials(string pin, TokenAuthTypeExt pinType = TokenAuthTypeExt.User)
        {
            return new PinCredentials(pin, pinType);
        }
    }
}
