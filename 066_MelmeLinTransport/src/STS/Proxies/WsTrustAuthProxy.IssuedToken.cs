using System;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Transport.STS.Proxies
{
    public abstract partial class WsTrustAuthProxy<T>
    {
        /// <summary>
        /// Выдача маркера безопасности STS с уведомлением об успехе или отказе
        /// </summary>
        /// <param name="credentialType">Тип учетных данных клиента</param>
        [Trace]
        protected SecurityToken IssuedToken(EClientCredentialType credentialType)
        {
            SecurityToken token;
            try
            {
                token = IssueToken(credentialType);
            }
            catch (FaultException ex)
            {
                // The STS answered and refused the credentials: the caller gets the proxy's own
                // exception with the refusal inside. NotAuthenticated is not raised, as nothing was
                // authenticated (053's handler reads the auth info of an opened session).
                // Unreachable servers stay communication errors.
                throw new NotAuthenticateException(Localization.Resource.NOT_AUTH_MESSAGE, ex);
            }

            if (token != null)
            {
                _lastSuccessAuthCredentialType = credentialType;
                if (Authenticated != null)
                    Authenticated(this, new AuthEventArgs(_authenticateInfo));
            }
            return token;
        }

        /// <summary>
        /// Уведомление об ошибке вызова метода сервиса
        /// </summary>
        /// <param name="methodName">Имя метода</param>
        /// <param name="error">Исключение</param>
        [Trace]
        protected void InvokeMethodFailed(string methodName, Exception error)
        {
            if (InvokeFailed != null)
                InvokeFailed(this, new MethodErrorEventArgs(methodName) { Error = error });
        }
    }
}
