/*
 * Gets a security token from a WS-Trust 1.3 token service, then opens typed client channels to a
 * business service that carry that token. A subclass supplies the credentials and reads the token
 * response through two abstract hooks. IssueToken picks a binding and endpoint for each credential
 * type, and GetInstanceOf builds the business channel from a token such as the one IssueToken
 * returns. Both service addresses live in one config object guarded by one lock. They can be
 * pushed in through UpdateConfiguration, or pulled through the ReloadConfig delegate after a
 * communication failure, and later calls build their addresses from the current values.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using MelmeLin.Common.ClaimsIdentity;
using MelmeLin.Common.WCF;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common;
using log4net;
using Microsoft.IdentityModel.Protocols.WSTrust;
using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;
using WSTrustChannel = Microsoft.IdentityModel.Protocols.WSTrust.WSTrustChannel;
using WSTrustChannelFactory = Microsoft.IdentityModel.Protocols.WSTrust.WSTrustChannelFactory;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Transport.STS.Proxies
{
    public abstract class WsTrustTransportProxy
    {
        private readonly ILog Logger = LogManager.GetLogger("WsTrustTransportProxy");

        /// <summary>
        /// These are static, so every constructor call re-reads them from appSettings and
        /// overwrites the values seen by all instances.
        /// </summary>
        private static TimeSpan OpenTimeout;
        private static TimeSpan SendTimeout;
        private static TimeSpan ReceiveTimeout;

        /// <summary>
        /// NOTE: Allow param reloading
        /// </summary>
        private object _syncConfig = new object();
        /// <summary>
        /// The address properties are changed in place and the reference is never replaced after
        /// construction. Reconfiguration, UpdateConfiguration, GetStsAddress and GetInstanceOf lock
        /// _syncConfig around their use of it.
        /// </summary>
        protected WsTrustTransportProxyConfig _config;

        /// <summary>
        /// Apply client credentials
        /// </summary>
        /// <param name="credentials">Client credentials</param>
        /// <param name="credentialType">Client credential type</param>
        protected abstract void ApplyClientCredentials(ClientCredentials credentials, EClientCredentialType credentialType);

        /// <summary>
        /// Handle extra params from RequestSecurityTokenResponse messages
        /// </summary>
        /// <param name="response">Transferred RequestSecurityTokenResponse</param>
        /// <param name="credentialType">Client credential type</param>
        protected abstract void HandledRequestSecurityTokenResponse(RequestSecurityTokenResponse response, EClientCredentialType credentialType);

        /// <summary>
        /// NOTE: Allow param reloading (delegate function)
        /// </summary>
        public Func<WsTrustTransportProxyConfig> ReloadConfig { get; set; }

        protected WsTrustTransportProxy(WsTrustTransportProxyConfig config)
        {
            Helpers.CheckNull(config, "Config");

            // The dump runs before the address checks, so the log still shows which address was
            // empty when construction throws.
            DumpConfig(config);

            Helpers.CheckNullOrEmpty(config.StsAddress, "Sts address");
            Helpers.CheckNullOrEmpty(config.BlServiceAddress, "Business logics service address");

            // For example, an appSettings entry OpenTimeout=45 gives 45 seconds, while a missing
            // or non-numeric entry falls back to 30 seconds.
            OpenTimeout = GetTimeoutValue("OpenTimeout", 30);
            SendTimeout = GetTimeoutValue("SendTimeout", 60);
            ReceiveTimeout = GetTimeoutValue("ReceiveTimeout", 60);

            _config = config;
        }

        private void DumpConfig(WsTrustTransportProxyConfig config)
        {
            Logger.Debug("Dump WsTrustTransportProxyConfig");
            Logger.DebugFormat("\tStsAddress: {0}", config.StsAddress);
            Logger.DebugFormat("\tBlServiceAddress: {0}", config.BlServiceAddress);
        }

        /// <summary>
        /// The four public formatters differ only in the last path segment that FormatAddress
        /// appends, one segment per credential type.
        /// </summary>
        public static string FormatAddressWindows(string baseAddress)
        {
            return FormatAddress(baseAddress, "Windows");
        }

        public static string FormatAddressUserName(string baseAddress)
        {
            return FormatAddress(baseAddress, "Password");
        }

        public static string FormatAddressToken(string baseAddress)
        {
            return FormatAddress(baseAddress, "Token");
        }

        public static string FormatAddressDomain(string baseAddress)
        {
            return FormatAddress(baseAddress, "Domain");
        }

        /// <summary>
        /// NOTE: Allow param reloading
        /// </summary>
        protected void Reconfiguration()
        {
            // Without a reload delegate the current addresses stay as they are. IssueToken calls
            // this after every communication failure.
            if (ReloadConfig == null)
            {
                return;
            }

            lock (_syncConfig)
            {
                // The flag works as a switch: once a reload returns NeedReconfiguration false,
                // later failures and pushes no longer change the addresses.
                if (!_config.NeedReconfiguration)
                {
                    return;
                }

                // The delegate runs under the lock, so concurrent failing calls reload one after
                // another and each sees the flag left by the previous reload.
                WsTrustTransportProxyConfig newConfig = ReloadConfig();

                // Fields are copied into the existing object rather than replacing it, so settings
                // such as UseLegacyEndpoint and DisableCrlValidation keep their original values.
                _config.BlServiceAddress = newConfig.BlServiceAddress;
                _config.StsAddress = newConfig.StsAddress;
                _config.NeedReconfiguration = newConfig.NeedReconfiguration;
                
                Logger.Debug("Get new configuration.");
                DumpConfig(_config);
            }
        }

        /// <summary>
        /// A push is ignored unless the current config still asks for reconfiguration. Passing
        /// needReconfiguration false freezes the addresses against later pushes and reloads.
        /// </summary>
        public virtual void UpdateConfiguration(string stsAddress, string blAddress, bool needReconfiguration)
        {
            lock (_syncConfig)
            {
                if (!_config.NeedReconfiguration)
                {
                    return;
                }

                _config.StsAddress = stsAddress;
                _config.BlServiceAddress = blAddress;
                _config.NeedReconfiguration = needReconfiguration;

                Logger.Debug("Push new configuration.");
                DumpConfig(_config);
            }
        }

        /// <summary>
        /// The lock orders this read with Reconfiguration and UpdateConfiguration, so each of the
        /// four STS address properties sees a completed update.
        /// </summary>
        private string GetStsAddress()
        {
            lock (_syncConfig)
            {
                return _config.StsAddress;
            }
        }

        [Trace]
        protected SecurityToken IssueToken(EClientCredentialType credentialType)
        {
            try
            {
                Binding stsBinding = null;
                EndpointAddress stsAddress = null;
                // Each case pairs a binding with an endpoint under the STS address. Windows and
                // Domain expect an SPN identity built from the host, Password expects a DNS
                // identity, and Token carries none.
                switch (credentialType)
                {
                    case EClientCredentialType.Windows:
                        stsBinding = StsWindowsBinding;
                        stsAddress = new EndpointAddress(WindowsServiceAddress,
                                                         EndpointIdentities.GenerateSpnIdentityFromHost(WindowsServiceAddress.Host));
                        break;
                    case EClientCredentialType.Password:
                        stsBinding = StsUserNameBinding;
                        stsAddress = new EndpointAddress(UserNameServiceAddress,
                                                         EndpointIdentity.CreateDnsIdentity(UserNameServiceAddress.Host));
                        break;
                    case EClientCredentialType.Token:
                        stsBinding = StsTokenBinding;
                        stsAddress = new EndpointAddress(TokenServiceAddress);
                        break;
                    case EClientCredentialType.Domain:
                        stsBinding = StsDomainBinding;
                        stsAddress = new EndpointAddress(DomainServiceAddress,
                                                         EndpointIdentities.GenerateSpnIdentityFromHost(DomainServiceAddress.Host));
                        break;
                    default:
                        // This throw sits inside the try, so it goes through the general catch,
                        // which traces and rethrows it.
                        throw new NotSupportedException(string.Format("Credential type '{0}' is not supported", credentialType));
                }
                // When appSettings names a TransportBinding, that binding replaces the chosen one,
                // but the endpoint and identity from the switch are kept.
                stsBinding = ConfiguredBinding ?? stsBinding;
                var factory = new WSTrustChannelFactory(stsBinding, stsAddress)
                    {
                        TrustVersion = System.ServiceModel.Security.TrustVersion.WSTrust13
                    };

                SetCrlValidation(factory.Credentials.ServiceCertificate);
                // The serializers come from overridable properties, so a subclass that returns
                // null is caught here before the factory uses it.
                Helpers.CheckNull(CustomRequestSerializer, "CustomRequestSerializer");
                Helpers.CheckNull(CustomResponseSerializer, "CustomResponseSerializer");
                factory.WSTrustRequestSerializer = CustomRequestSerializer;
                factory.WSTrustResponseSerializer = CustomResponseSerializer;
                Logger.DebugFormat("Response serializer: {0}", CustomResponseSerializer.GetType().Name);
                Logger.DebugFormat("Request serializer: {0}", CustomRequestSerializer.GetType().Name);

                // The subclass fills in the factory's own credentials object, which the channel
                // created next will use.
                ApplyClientCredentials(factory.Credentials, credentialType);

                var channel = (WSTrustChannel)factory.CreateChannel();
                Logger.Debug("WS-Trust channel created from channel factory");
                try
                {
                    SecurityToken token = IssueTokenByRequestResponseExchange(channel, credentialType);
                    Logger.Debug("SecurityToken successfully issued!");
                    Logger.DebugFormat("\tId: {0}", token.Id);
                    Logger.DebugFormat("\tValidFrom: {0}", token.ValidFrom);
                    Logger.DebugFormat("\tValidTo: {0}", token.ValidTo);
                    return token;
                }
                finally
                {
                    // Abort tears down both the channel and the factory without a closing
                    // handshake, on success and on failure alike.
                    if (channel != null)
                        channel.Abort();
                    if (factory != null)
                        factory.Abort();
                }
            }
            catch (CommunicationException e)
            {
                TraceInnerWin32Exception(e);
                // Only communication failures trigger a reload before the rethrow, so a caller
                // that retries IssueToken builds its addresses from the reloaded values.
                Reconfiguration();
                throw;
            }
            catch (Exception e)
            {
                // Other failures, including the unsupported credential type, are only traced and
                // leave the config alone.
                TraceInnerWin32Exception(e);
                throw;
            }
        }

        /// <summary>
        /// Sends one request built by GenerateCommonRequest and passes the response to the subclass
        /// hook before returning the token. Override this to change the exchange.
        /// </summary>
        [Trace]
        protected virtual SecurityToken IssueTokenByRequestResponseExchange(WSTrustChannel channel, EClientCredentialType credentialType)
        {
            RequestSecurityToken request = GenerateCommonRequest();

            RequestSecurityTokenResponse rstr;
            SecurityToken token = channel.Issue(request, out rstr);

            HandledRequestSecurityTokenResponse(rstr, credentialType);
            return token;
        }

        protected virtual WSTrustRequestSerializer CustomRequestSerializer
        {
            get
            {
                // A fresh serializer is returned on every read. IssueToken reads each property
                // once to null-check it, once to assign it and once to log its type name.
                return new WSTrust13RequestSerializer();
            }
        }

        protected virtual WSTrustResponseSerializer CustomResponseSerializer
        {
            get
            {
                return new WSTrust13ResponseSerializer();
            }
        }

        /// <summary>
        /// NOTE: Allow param reloading
        /// </summary>
        [Trace]
        protected T GetInstanceOf<T>(SecurityToken token) where T : class
        {
            Helpers.CheckNull(token, "Token");

            ChannelFactory<T> bindingChannelFactory = null;
            // Only the read of BlServiceAddress and the creation of the factory sit under the
            // lock. The rest of the setup works on the new factory alone.
            lock (_syncConfig)
            {
                // An address A becomes A + "/v33" unless UseLegacyEndpoint is set. The appSettings
                // binding, when present, takes precedence over the federation binding.
                bindingChannelFactory = new ChannelFactory<T>(ConfiguredBinding ?? FederationServiceBinding, AppendVersionPrefix(_config.BlServiceAddress));
                Logger.DebugFormat("Channel factory of {0} created", typeof(T).Name);
                SetCrlValidation(bindingChannelFactory.Credentials.ServiceCertificate);
            }

            // The known-types and machine-name behaviors are added before the channel is created,
            // because a WCF factory's endpoint can no longer change once it opens.
            OperationKnownTypesBehavior.Apply(bindingChannelFactory.Endpoint);
            ChannelFactoryOperations.ConfigureChannelFactory(bindingChannelFactory);
            Logger.DebugFormat("Channel factory of {0} configured", typeof(T).Name);

            bindingChannelFactory.Endpoint.Behaviors.Add(new ClientMachineNameBehavior());

            T instanceOf = ChannelFactoryOperations.CreateChannelWithIssuedToken(bindingChannelFactory, token);
            Logger.DebugFormat("Channel of {0} created with issued token", typeof(T).Name);
            Logger.DebugFormat("Channel factory RevocationMode: {0},  CertificateValidationMode: {1}",
                               bindingChannelFactory.Credentials.ServiceCertificate.Authentication.RevocationMode,
                               bindingChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode);
            // The cast is used here only to log the channel's state.
            var communicationObject = (ICommunicationObject)instanceOf;
            Logger.DebugFormat("Channel of {0} state is {1}", typeof(T).Name, communicationObject.State);

            return instanceOf;
        }

        private bool UseSsl
        {
            get
            {
                // Only the URI scheme is compared, case-insensitively, so HTTPS and https both
                // count. An address that is not absolute makes the Uri constructor throw.
                return string.Equals(new Uri(_config.BlServiceAddress).Scheme, "https", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Mono's WCF runs no message security, SPNEGO or federation binding: the appSettings value
        /// "TransportBinding" (BasicHttp, WSHttp or NetTcp) names an unsecured binding that the STS
        /// and business channels use instead. Unset, the bindings below are used.
        /// </summary>
        private static Binding ConfiguredBinding
        {
            get
            {
                // Any other value, including a missing key, yields null, so callers keep their own
                // binding. Each read builds a new binding whose message size cap is int.MaxValue.
                switch (ConfigurationManager.AppSettings["TransportBinding"])
                {
                    case "BasicHttp":
                        return new BasicHttpBinding(BasicHttpSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                    case "WSHttp":
                        return new WS2007HttpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                    case "NetTcp":
                        return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                }
                return null;
            }
        }

        private static Binding StsWindowsBinding
        {
            get
            {
                return new WindowsWSTrustBinding();
            }
        }

        private Binding StsUserNameBinding
        {
            get
            {
                // This binding uses message security with user name credentials. The
                // security-context flag comes from EstablishSecurityContext, so it can be on only
                // for legacy endpoints.
                return new WS2007HttpBinding
                {
                    Security =
                    {
                        Mode = SecurityMode.Message,
                        Message =
                        {
                            ClientCredentialType = MessageCredentialType.UserName,
                            EstablishSecurityContext = EstablishSecurityContext
                        }
                    }
                };
            }
        }

        private Binding StsTokenBinding
        {
            get
            {
                // With security mode None, the token endpoint is reached without binding-level
                // security.
                return new WS2007HttpBinding
                {
                    Security =
                    {
                        Mode = SecurityMode.None,
                        Message =
                        {
                            EstablishSecurityContext = EstablishSecurityContext
                        }
                    }
                };
            }
        }

        private Binding StsDomainBinding
        {
            get
            {
                // The whole security object is replaced to set NTLM as the HTTP transport
                // credential, and the context flag is then set on its message settings.
                var ws2007 = new WS2007HttpBinding
                {
                    Security = new WSHttpSecurity
                    {
                        Transport = new HttpTransportSecurity
                        {
                            ClientCredentialType = HttpClientCredentialType.Ntlm
                        }
                    }
                };

                ws2007.Security.Message.EstablishSecurityContext = EstablishSecurityContext;

                return ws2007;
            }
        }
        
        private Uri WindowsServiceAddress
        {
            get
            {
                // Each read rebuilds the URI from the current StsAddress, so a reload takes effect
                // on the next IssueToken. For example, StsAddress S on a non-legacy endpoint gives
                // S/Windows/v33.
                return new Uri(AppendVersionPrefix(FormatAddressWindows(GetStsAddress())));
            }
        }

        private Uri UserNameServiceAddress
        {
            get
            {
                return new Uri(AppendVersionPrefix(FormatAddressUserName(GetStsAddress())));
            }
        }

        private Uri TokenServiceAddress
        {
            get
            {
                return new Uri(AppendVersionPrefix(FormatAddressToken(GetStsAddress())));
            }
        }

        private Uri DomainServiceAddress
        {
            get
            {
                return new Uri(AppendVersionPrefix(FormatAddressDomain(GetStsAddress())));
            }
        }

        private string AppendVersionPrefix(string address)
        {
            // Non-legacy endpoints get the /v33 suffix after the credential segment, so versioned
            // STS paths look like base/Password/v33.
            if(!_config.UseLegacyEndpoint)
            {
                return address + "/v33";
            }
            return address;
        }

        private bool EstablishSecurityContext
        {
            get
            {
                // This is true only when UseLegacyEndpoint and the EstablishSecurityContext
                // setting are both true, so every non-legacy binding runs without a security
                // context.
                return _config.UseLegacyEndpoint && _config.EstablishSecurityContext;
            }
        }

        private static string FormatAddress(string baseAddress, string type)
        {
            Helpers.CheckNullOrEmpty(baseAddress, "baseAddress");
            Helpers.CheckNullOrEmpty(type, "Type");
            // A slash is added only when one is missing, so bases b/ and b both give b/Token. A
            // base that ends in two slashes keeps both.
            string address = (baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/") + type;

            return address;
        }

        private Binding FederationServiceBinding
        {
            get
            {
                // The binding starts from the shared configured federation binding, and its
                // security is then overridden. Https business addresses get transport security
                // with message credentials, other addresses get message security, and the Windows
                // STS endpoint and binding act as the issuer.
                WS2007FederationHttpBinding binding = RemoteClientBase.GetConfiguredFederationBinding();
                
                binding.Security.Message.EstablishSecurityContext = EstablishSecurityContext;
                binding.Security.Mode = UseSsl ? WSFederationHttpSecurityMode.TransportWithMessageCredential : WSFederationHttpSecurityMode.Message;
                // This issuer address carries no identity, unlike the Windows endpoint that
                // IssueToken builds.
                binding.Security.Message.IssuerAddress = new EndpointAddress(WindowsServiceAddress);
                binding.Security.Message.IssuerBinding = StsWindowsBinding;

                return binding;
            }
        }

        private TimeSpan GetTimeoutValue(string paramName, int defaultValue)
        {
            try
            {
                // The value is read in seconds. int.Parse throws on a missing key (null) or on
                // non-numeric text, and the catch then returns the default.
                int paramValue = int.Parse(ConfigurationManager.AppSettings[paramName]);
                Logger.DebugFormat("{0}={1}.", paramName, paramValue);
                return new TimeSpan(0, 0, paramValue);
            }
            catch (Exception)
            {
                return new TimeSpan(0, 0, defaultValue);
            }
        }

        [Trace]
        protected void SetCrlValidation(X509CertificateRecipientClientCredential clientCredential)
        {
            Logger.DebugFormat("Disable CRL validation state: {0}", _config.DisableCrlValidation);
            // This only ever turns revocation checking off. With the flag false, the credential's
            // existing RevocationMode is left untouched.
            if (_config.DisableCrlValidation)
            {
                clientCredential.Authentication.RevocationMode = X509RevocationMode.NoCheck;
            }
        }

        protected RequestSecurityToken GenerateCommonRequest()
        {
            // The token is requested for the business service address with a 256-bit symmetric
            // proof key.
            var request = new RequestSecurityToken(RequestTypes.Issue);
            request.AppliesTo = new EndpointAddress(_config.BlServiceAddress);
            request.KeyType = KeyTypes.Symmetric;
            request.KeySizeInBits = 256;
            return request;
        }

        protected void TraceInnerWin32Exception(Exception ex)
        {
            // The loop walks the whole InnerException chain and logs each Win32Exception with
            // ErrorCode and NativeErrorCode in hex, so 5 is logged as 0x5. Other exception types
            // are not logged but are still traversed.
            do
            {
                if (ex is Win32Exception)
                {
                    var winEx = ex as Win32Exception;
                    Logger.ErrorFormat("Win32Exception has been handled: ErrorCode=0x{0}, NativeErrorCode=0x{1}, Message={2}",
                                       winEx.ErrorCode.ToString("X"),
                                       winEx.NativeErrorCode.ToString("X"),
                                       winEx.Message);
                }

                ex = ex.InnerException;
            } while (ex != null);

        }
    }
}
