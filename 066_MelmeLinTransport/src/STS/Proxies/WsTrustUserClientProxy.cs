/*
 * Specializes the silent re-authenticating WS-Trust proxy for user clients. It supplies
 * user-client request and response serializers, and replaces the Token credential logon with the
 * two-request exchange of StsClientTokenAuthProcessor. That exchange is driven by the token that
 * GetSelectedToken returns and by the authenticator that the config builds for it. Both
 * InvokeWithValidation overloads share one per-instance lock and rewrap NotAuthenticateException
 * with a localized message.
 */
using System;
using System.IdentityModel.Tokens;
using Microsoft.IdentityModel.Protocols.WSTrust;
using MelmeLin.Transport.STS.ProxyConfig;
using log4net;


namespace MelmeLin.Transport.STS.Proxies
{
    public abstract class WsTrustUserClientProxy<T> : WsTrustSilentReAuthProxy<T> where T : class
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each T gets its own
        /// logger named after CategoryNames plus the reflection name, for example
        /// "WsTrustUserClientProxy`1".
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CategoryNames).FullName + "." + typeof(WsTrustUserClientProxy<T>).Name);
        /// <summary>
        /// This must be assigned before a Token logon, because IssueTokenByRequestResponseExchange
        /// invokes it with no null check.
        /// </summary>
        public Func<TokenInfo> GetSelectedToken;

        protected WsTrustUserClientProxy(WsTrustUserProxyConfig config) : base(config) { }

        protected override WSTrustResponseSerializer CustomResponseSerializer
        {
            // A new serializer instance is created on each read of the property.
            get { return new Serializers.ResponseSerializers.UserClientResponseSerializer(); }
        }
        protected override WSTrustRequestSerializer CustomRequestSerializer
        {
            get { return new Serializers.RequestSerializers.UserClientRequestSerializer(); }
        }
        private WsTrustUserProxyConfig Config
        {
            // The constructor only accepts a WsTrustUserProxyConfig, so this cast yields null only
            // if _config is later replaced with another type.
            get { return _config as WsTrustUserProxyConfig; }
        }

        #region [Methods]

        /// <summary>
        /// A token logon proves the selected token to the STS in the two requests of
        /// StsClientTokenAuthProcessor; other credential types send the single request of the base.
        /// </summary>
        protected override SecurityToken IssueTokenByRequestResponseExchange(WSTrustChannel channel, EClientCredentialType credentialType)
        {
            if (credentialType != EClientCredentialType.Token)
                return base.IssueTokenByRequestResponseExchange(channel, credentialType);

            // The common headers are added to the request before the processor sends it, so both
            // requests of the exchange carry them.
            var rst = GenerateCommonRequest();
            AddCommonClientHeaders(rst);
            var tokenAuthenticator = Config.GetTokenAuthentication(GetSelectedToken());
            return new StsClientTokenAuthProcessor(tokenAuthenticator, channel, rst).Process(HandlerIssued);
        }

        protected override void InvokeWithValidation(Action<T> action)
        {
            Logger.Debug("Calling InvokeWithValidation");
            // m_Locker is shared by both overloads, so on one instance a typed call and an untyped
            // call never overlap, and Monitor's reentrancy lets a nested call on the same thread
            // proceed.
            lock (m_Locker)
            {
                try
                {
                    base.InvokeWithValidation(action);
                }
                catch (NotAuthenticateException ex)
                {
                    // The caller sees the localized OPERATION_EXECUTION_FAILED message, while the
                    // original exception is kept as the inner exception; other exception types
                    // pass through unchanged.
                    throw new NotAuthenticateException(Localization.Resource.OPERATION_EXECUTION_FAILED, ex);
                }
            }
        }
        protected override TResult InvokeWithValidation<TResult>(Func<T, TResult> action)
        {
            Logger.Debug("Calling InvokeWithValidation TResult");
            lock (m_Locker)
            {
                try
                {
                    return base.InvokeWithValidation(action);
                }
                catch (NotAuthenticateException ex)
                {
                    throw new NotAuthenticateException(Localization.Resource.OPERATION_EXECUTION_FAILED, ex);
                }
            }
        }
        #endregion
        private readonly object m_Locker = new object();

        /// <summary>
        /// Each response from the token exchange is handed to the base marked as ChallengeResponse,
        /// even though the logon started as a Token credential.
        /// </summary>
        private void HandlerIssued(RequestSecurityTokenResponse rst)
        {
            this.HandledRequestSecurityTokenResponse(rst, EClientCredentialType.ChallengeResponse);
        }
    }
}
