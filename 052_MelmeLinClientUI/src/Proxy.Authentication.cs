/*
 * Builds the WS-Trust proxy settings for the user session and the callback that answers a token
 * challenge. GetWsTrustUserProxyConfig copies addresses and flags from Config and version strings
 * from ClientVersionContext, and captures the main form in a lambda. When the transport later asks
 * for token authentication, that lambda calls GetTokenAuthentication with the token's info, which
 * builds new token and crypto services and a TokenAuthHelper tied to that form.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.UI;
using MelmeLin.CryptoCore;
using MelmeLin.CryptoCore.TokenAuthentication;
using MelmeLin.Transport;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.UI
{
    public static partial class Proxy
    {
        /// <summary>
        /// Настройки прокси пользователя: адреса STS и федерации из Config. Логин и пароль
        /// передает менеджер сессий (GetUserNameAndPassword прокси), токен - GetTokenAuthentication.
        /// </summary>
        [Trace(TraceLevel.OnlyErrors)]
        private static WsTrustUserProxyConfig GetWsTrustUserProxyConfig(Form mainForm)
        {
            // Values are read at the moment of this call, so later changes to Config don't reach a
            // config that is already built.
            return new WsTrustUserProxyConfig
            {
                StsAddress = Config.BaseStsAddress,
                BlServiceAddress = Config.ServiceAddressFederation,
                EstablishSecurityContext = Config.EstablishSecurityContext,
                UseLegacyEndpoint = Config.UseLegacyEndpoint,
                DisableCrlValidation = Config.DisableCrlValidation,
                NeedReconfiguration = Config.NeedReconfiguration,
                ClientAssemblyVersion = ClientVersionContext.GetInstance().ClientAssemblyVersionStr,
                ClientTransportVersion = ClientVersionContext.GetInstance().ClientTransportVersionStr,
                WorkstationFullName = Config.WorkstationFullName,
                GetTokenAuthentication = info => GetTokenAuthentication(mainForm, info)
            };
        }

        /// <summary>
        /// Ответ токена на вызов STS; PIN запрашивает TokenAuthHelper (056) поверх окна клиента.
        /// Сервисы токенов и криптографии и StsClientTokenAuthentication - из 057 (MelmeLin.CryptoCore).
        /// </summary>
        private static IStsClientTokenAuthentication GetTokenAuthentication(Form mainForm, TokenInfo info)
        {
            var tokenService = new TokenService();
            var cryptoService = new CryptoService();
            // Every challenge replaces the shared _tokenAuthHelper with a new helper, so the field
            // holds the helper for the latest token; a null label becomes an empty string.
            _tokenAuthHelper = new TokenAuthHelper(mainForm, tokenService, info.Label ?? string.Empty);
            // The helper is passed twice: once as its OnAuthHandler delegate and once as the
            // object itself.
            return new StsClientTokenAuthentication(tokenService, cryptoService, info.TokenId, _tokenAuthHelper.OnAuthHandler, _tokenAuthHelper);
        }
    }
}
