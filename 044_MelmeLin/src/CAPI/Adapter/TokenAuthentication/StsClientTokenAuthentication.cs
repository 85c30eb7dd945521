/*
 * Builds the client half of a token challenge-response: it finds a connected physical token by its
 * id and has the crypto service turn the server's random result into a signed client response. The
 * constructor hooks the supplied auth delegate to the crypto service's OnAuthRequired event.
 * Dispose removes that handler, drops the service references and disposes the optional extra
 * object, so it must be called to detach the handler. Failures while building the response are
 * rethrown as StsTokenAuthenticationException.
 */
using System;
using System.Linq;

using log4net;

using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.CAPI.Adapter.TokenAuthentication
{
    public class StsClientTokenAuthentication : IStsClientTokenAuthentication, IDisposable
    {
        string _tokenId;

        ITokenService _tokenService;
        ICryptoService _cryptoService;
        private AuthDelegate _authDelegate;
        private IDisposable _disposableObject;

        private static readonly ILog logger = LogManager.GetLogger(typeof(StsClientTokenAuthentication));

        /// <summary>
        /// Passes null as the extra disposable, so Dispose only unhooks the delegate and clears the
        /// fields.
        /// </summary>
        public StsClientTokenAuthentication(ITokenService tokenService, ICryptoService cryptoService, string tokenId, AuthDelegate authDelegate)
            : this(tokenService, cryptoService, tokenId, authDelegate, null)
        {
        }

        public StsClientTokenAuthentication(ITokenService tokenService, ICryptoService cryptoService, string tokenId, AuthDelegate authDelegate, IDisposable disposableObject)
        {
            this._tokenService = tokenService;
            this._cryptoService = cryptoService;
            this._authDelegate = authDelegate;

            // Subscribes only a non-null delegate. Dispose removes this same instance, so the
            // field must not be swapped in between.
            if (this._authDelegate != null)
                this._cryptoService.OnAuthRequired += this._authDelegate;

            this._tokenId = tokenId;
            this._disposableObject = disposableObject;
        }

        public StsRandomClientResponse GenerateResponse(StsGetRandomResult randomResult)
        {
            // The lookup runs outside the try, so a token-not-found exception reaches the caller
            // with its own code instead of being wrapped as a generate-response error.
            var physicalToken = this.GetToken(this._tokenId);
            try
            {
                StsRandomClientResponse result = this._cryptoService.CreateStsClientResponse(physicalToken, randomResult);
                logger.Debug("Client CreateStsClientResponse -> StsRandomClientResponse: " + (result != null ? result.ToString() : "NULL"));
                return result;
            }
            catch (Exception ex)
            {
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_CLIENT_GENERATE_RESPONSE, ex);
            }
        }

        IPhysicalToken GetToken(string tokenId)
        {
            // Takes the first token whose id matches by ordinal string equality. Duplicate ids
            // resolve to whichever the service lists first.
            var physicalToken = this._tokenService.GetConnectedTokens(false).FirstOrDefault(t => t.TokenId == tokenId);
            if (physicalToken == null)
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_CLIENT_PHYSICAL_TOKEN_NOTFOUND, this._tokenId);
            return physicalToken;
        }

        /// <summary>
        /// A second call does nothing, because the delegate and the disposable are already null.
        /// After disposal, GenerateResponse cannot work because the token service reference is
        /// gone.
        /// </summary>
        public void Dispose()
        {
            if (this._authDelegate != null)
                this._cryptoService.OnAuthRequired -= this._authDelegate;

            this._tokenService = null;
            this._cryptoService = null;
            this._authDelegate = null;

            if (this._disposableObject != null)
            {
                this._disposableObject.Dispose();
                this._disposableObject = null;
            }            
        }
    }
}
