/*
 * Builds the WCF bindings used by clients and hosts, with shared size limits and with timeouts
 * read once from appSettings. The static constructor loads OpenTimeout, SendTimeout and
 * ReceiveTimeout before any binding factory can run, and each factory copies them into its
 * binding. Derived clients call CreateBindingByUrl, which picks a factory by URL scheme and stores
 * the binding, endpoint and URL; Connected is left to subclasses. SetHostLocalServiceSettings
 * changes security negotiation limits on a service host's endpoints.
 */
using System;
using System.ServiceModel;
using MelmeLin.Common.Localization;
using System.Configuration;
using System.ServiceModel.Channels;
using log4net;

namespace MelmeLin.Common.WCF
{
    /// <summary>
    /// Стандартные настройки клиента
    /// </summary>
    public abstract class RemoteClientBase
    {
        #region Fields
        /// <summary>
        /// Timeouts in seconds from appSettings, set once in the static constructor and applied to
        /// the binding that each factory here creates.
        /// </summary>
        private static readonly TimeSpan OpenTimeout;
        private static readonly TimeSpan SendTimeout;
        private static readonly TimeSpan ReceiveTimeout;

        /// <summary>
        /// SetHostLocalServiceSettings treats these values as the defaults: when both of its
        /// arguments equal them, the endpoints are left unchanged.
        /// </summary>
        const int cMaxStatefulNegotiations = 128;
        const int cMaxPendingSessions= 128;
        
        protected static readonly ILog logger;
        /// <summary>
        /// Stays empty until CreateBindingByUrl runs, and is exposed through Url.
        /// </summary>
        private string m_Url = string.Empty;
        /// <summary>
        /// Set by CreateBindingByUrl together with m_EndPoint; both are null before that call.
        /// </summary>
        protected System.ServiceModel.Channels.Binding m_BaseBinding;
        protected EndpointAddress m_EndPoint;
        #endregion

        static RemoteClientBase()
        {
            // logger must be assigned first because GetTimeoutValue logs through it. If it were
            // still null, DebugFormat would throw inside the try, and the catch would silently
            // return the default even for a valid setting.
            logger = LogManager.GetLogger(typeof(RemoteClientBase).Name);
            OpenTimeout = GetTimeoutValue("OpenTimeout", 30);
            SendTimeout = GetTimeoutValue("SendTimeout", 60);
            ReceiveTimeout = GetTimeoutValue("ReceiveTimeout", 60);
        }

        private static TimeSpan GetTimeoutValue(string paramName, int defaultValue)
        {
            // Any failure falls back to the default: a missing key (int.Parse of null throws),
            // non-numeric text or an overflowing number. For example, OpenTimeout="45" gives 45
            // seconds and a missing key gives 30. A negative number is not rejected.
            try
            {
                int value = int.Parse(ConfigurationManager.AppSettings[paramName]);
                logger.DebugFormat("{0}={1}.", paramName, value);
                // The TimeSpan(hours, minutes, seconds) overload is used, so 90 becomes 1:30.
                return new TimeSpan(0, 0, value);
            }
            catch (Exception)
            {
                return new TimeSpan(0, 0, defaultValue);
            }
        }

        protected void CreateBindingByUrl(string Url, bool withSecurity)
        {
            logger.DebugFormat("Url: {0}", Url);
            // m_Url is stored before the URL is parsed, so a malformed or relative URL makes new
            // Uri throw with m_Url already changed.
            m_Url = Url;
            var ur = new Uri(Url);
            switch (ur.Scheme)
            {
                case "net.tcp":
                    m_BaseBinding = GetConfiguredNetTcpBinding(withSecurity);
                    break;
                case "net.pipe":
                    m_BaseBinding = GetConfiguredNamedPipeBinding(withSecurity);
                    break;
                // Plain http gets BasicHttpBinding and https gets WSHttpBinding with message
                // credentials, so the two schemes differ in more than the transport.
                case "http":
                    m_BaseBinding = GetConfiguredBasicHttpBinding(withSecurity);
                    break;
                case "https":
                    m_BaseBinding = GetConfiguredWSHttpBinding(withSecurity);
                    break;
                default:
                    // Any other scheme fails with the scheme name as the message argument;
                    // m_BaseBinding and m_EndPoint keep their previous values.
                    throw new EAPException(
                        ErrorMessages.E_EAP_PROTOCOL_IS_NOT_SUPPORTED1, 
                        EAPException.E_EAP_PROTOCOL_IS_NOT_SUPPORTED1, 
                        new object[]{ ur.Scheme });
            }
            // The endpoint is created only after a binding was chosen, so a failed call leaves it
            // unchanged.
            m_EndPoint = new EndpointAddress(Url);
        }

        /// <summary>
        /// Суффикс Url сервиса федерации
        /// </summary>
        public static string FederationSuffix { get { return "Federation"; } }

        public static string ConnectivitySuffix { get { return "Connectivity"; } }

        /// <summary>
        /// Создает NetTcpBinding с параметрами по умолчанию
        /// </summary>
        public static NetTcpBinding GetConfiguredNetTcpBinding(bool withSecurity = true)
        {
            NetTcpBinding bind = new NetTcpBinding();
            bind.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            bind.TransactionFlow= false;
            // 5 * 1024 * 1024 = 5,242,880 bytes. With buffered transfer, MaxBufferSize must equal
            // MaxReceivedMessageSize or WCF rejects the binding, so the two limits must change
            // together.
            bind.MaxReceivedMessageSize = 5 * 1024 * 1024;
            bind.MaxBufferSize = 5 * 1024 * 1024;
            bind.OpenTimeout = OpenTimeout;
            bind.SendTimeout = SendTimeout;
            bind.ReceiveTimeout = ReceiveTimeout;
            // Mono's NetTcpBinding has no reliable session: the settings then go nowhere.
            var rq= bind.ReliableSession ?? new OptionalReliableSession();
            // Reliable session stays on for up to two hours of inactivity; the TimeSpan arguments
            // are days, hours, minutes and seconds.
            rq.Enabled = true;
            rq.InactivityTimeout = new TimeSpan(0, 2, 0, 0);
            // ReaderQuotas is changed through the reference the binding returns, so the new limits
            // apply to the binding itself.
            var rqs= bind.ReaderQuotas;
            rqs.MaxDepth = 400;
            rqs.MaxStringContentLength = int.MaxValue;
            rqs.MaxArrayLength = int.MaxValue;

            if (withSecurity)
            {
                // Transport security with Windows credentials. The Message settings are filled in
                // as well, but in Transport mode only the transport part is used.
                bind.Security.Mode = SecurityMode.Transport;
                bind.Security.Transport = new TcpTransportSecurity
                {
                    ClientCredentialType = TcpClientCredentialType.Windows
                };
                bind.Security.Message = new MessageSecurityOverTcp
                {
                    ClientCredentialType = MessageCredentialType.Windows,
                };
            }
            else
            {
                bind.Security.Mode = SecurityMode.None;
            }

            return bind;
        }

        public static BasicHttpBinding GetConfiguredBasicHttpBinding(bool withSecurity = true)
        {
            var bind = new BasicHttpBinding();
            bind.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

            if (withSecurity)
            {
                // TransportCredentialOnly sends Windows credentials over plain HTTP without
                // encrypting the message, which matches the http scheme that CreateBindingByUrl
                // routes here.
                bind.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                bind.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            }
            else
            {
                bind.Security.Mode = BasicHttpSecurityMode.None;
            }
            // The same 5 MB size limits as the TCP binding. MaxNameTableCharCount 16384 and
            // MaxBytesPerRead 4096 keep the XmlDictionaryReaderQuotas defaults, while depth,
            // string and array limits are raised.
            bind.MaxBufferPoolSize = 5 * 1024 * 1024;
            bind.MaxBufferSize = 5 * 1024 * 1024;
            bind.MaxReceivedMessageSize = 5 * 1024 * 1024;
            bind.ReaderQuotas.MaxDepth = 400;
            bind.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            bind.ReaderQuotas.MaxArrayLength = int.MaxValue;
            bind.ReaderQuotas.MaxNameTableCharCount = 16384;
            bind.ReaderQuotas.MaxBytesPerRead = 4096;
            bind.OpenTimeout = OpenTimeout;
            bind.SendTimeout = SendTimeout;
            bind.ReceiveTimeout = ReceiveTimeout;
  
            return bind;
        }

        public static WSHttpBinding GetConfiguredWSHttpBinding(bool withSecurity = true)
        {
            var bind = new WSHttpBinding();
            bind.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            bind.TransactionFlow= false;

            if (withSecurity)
            {
                // TransportWithMessageCredential needs HTTPS for its transport part, which matches
                // the https scheme; the client is authenticated with Windows credentials at the
                // message level.
                bind.Security.Mode = SecurityMode.TransportWithMessageCredential;
                bind.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                bind.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            }
            else
            {
                bind.Security.Mode = SecurityMode.None;
            }
            // No MaxBufferSize is set because WSHttpBinding has no such property; the
            // received-message limit alone caps the size.
            bind.MaxBufferPoolSize = 5 * 1024 * 1024;
            bind.MaxReceivedMessageSize = 5 * 1024 * 1024;
            bind.ReaderQuotas.MaxDepth = 400;
            bind.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            bind.ReaderQuotas.MaxArrayLength = int.MaxValue;
            bind.ReaderQuotas.MaxNameTableCharCount = 16384;
            bind.ReaderQuotas.MaxBytesPerRead = 4096;
            bind.OpenTimeout = OpenTimeout;
            bind.SendTimeout = SendTimeout;
            bind.ReceiveTimeout = ReceiveTimeout;
            // No security context token is negotiated, so each message is secured on its own
            // instead of through a session context.
            bind.Security.Message.EstablishSecurityContext = false;
 
            return bind;
        }

        /// <summary>
        /// Создает NetNamedPipeBinding с параметрами по умолчанию
        /// </summary>
        public static NetNamedPipeBinding GetConfiguredNamedPipeBinding(
            bool withSecurity = true)
        {
            // The security mode stays at the binding's default whatever withSecurity is. Limits
            // are int.MaxValue, far above the 5 MB of the TCP and HTTP bindings, and MaxDepth is
            // 200 instead of 400.
            var binding = new NetNamedPipeBinding
            {
                MaxBufferPoolSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas
                {
                    MaxArrayLength = int.MaxValue,
                    MaxBytesPerRead = 4096,
                    MaxDepth = 200,
                    MaxNameTableCharCount = 16384,
                    MaxStringContentLength = int.MaxValue
                },
                OpenTimeout = OpenTimeout,
                SendTimeout = SendTimeout,
                ReceiveTimeout = ReceiveTimeout
            };
            return binding;
        }

        /// <summary>
        /// Создает WS2007FederationHttpBinding с параметрами по умолчанию
        /// </summary>
        public static WS2007FederationHttpBinding GetConfiguredFederationBinding()
        {
            // Uses the same int.MaxValue limits and quotas as the pipe binding. It takes no
            // security flag and, like the WS binding, turns off the security context.
            var binding = new WS2007FederationHttpBinding();
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas
            {
                MaxArrayLength = int.MaxValue,
                MaxBytesPerRead = 4096,
                MaxDepth = 200,
                MaxNameTableCharCount = 16384,
                MaxStringContentLength = int.MaxValue
            };
            binding.OpenTimeout = OpenTimeout;
            binding.SendTimeout = SendTimeout;
            binding.ReceiveTimeout = ReceiveTimeout;
            binding.Security.Message.EstablishSecurityContext = false;
            return binding;
        }

        /// <summary>
        /// Устанавливает настройки сервиса
        /// </summary>
        public static void SetHostLocalServiceSettings(ServiceHost service, int maxStatefulNegotiations, int maxPendingSessions)
        {
            // When both values are 128, the method returns before touching any endpoint. If only
            // one differs, both values are written, so the caller must pass the wanted value for
            // each.
            if ((maxStatefulNegotiations == cMaxStatefulNegotiations) && (maxPendingSessions == cMaxPendingSessions))
            {
                logger.Debug("Using default MaxStatefulNegotiations and MaxPendingSessions settings.");
                return;
            }

            logger.DebugFormat("Setting MaxStatefulNegotiations={0}, MaxPendingSessions={1}.",
                maxStatefulNegotiations, maxPendingSessions);
            foreach (var endpoint in service.Description.Endpoints)
            {
                // Wrapping the binding in a CustomBinding exposes its security element for
                // editing. The edits reach the host only because endpoint.Binding is replaced with
                // this CustomBinding at the end of the block.
                CustomBinding customBinding = new CustomBinding(endpoint.Binding);
                SecurityBindingElement securityBindingElement = customBinding.Elements.Find<SecurityBindingElement>();
                // Endpoints whose binding has no security element keep their original binding
                // object.
                if (securityBindingElement != null)
                {
                    securityBindingElement.LocalServiceSettings.MaxStatefulNegotiations = maxStatefulNegotiations;
                    securityBindingElement.LocalServiceSettings.MaxPendingSessions = maxPendingSessions;

                    // With secure conversation, a separate bootstrap element handles the first
                    // negotiation, so it receives the same limits as the outer element.
                    var bootstrapCapability = securityBindingElement as SymmetricSecurityBindingElement;
                    if (bootstrapCapability != null)
                    {
                        var bootstrapParams = bootstrapCapability.ProtectionTokenParameters as
                                              System.ServiceModel.Security.Tokens.SecureConversationSecurityTokenParameters;
                        if (bootstrapParams != null)
                        {
                            var bootstrapSecurity = bootstrapParams.BootstrapSecurityBindingElement;
                            bootstrapSecurity.LocalServiceSettings.MaxStatefulNegotiations = maxStatefulNegotiations;
                            bootstrapSecurity.LocalServiceSettings.MaxPendingSessions = maxPendingSessions;
                        }
                    }
                    endpoint.Binding = customBinding;
                }
            }

        }

        /// <summary>
        /// Adrress сервиса
        /// </summary>
        public string Url { get { return m_Url; } }


        /// <summary>
        /// Показывает есть ли соединение
        /// </summary>
        public abstract bool Connected { get; }
    }
}
