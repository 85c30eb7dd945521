/*
 * Holds whatever object an authenticator's password function returned, exposed read-only as
 * IAuthResult.Data.
 */
using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter
{
    internal class AuthResult : IAuthResult
    {
        public AuthResult(object data)
        {
            Data = data;
        }

        #region IAuthResult Members

        public object Data { get; private set; } 
        #endregion
    }
}
