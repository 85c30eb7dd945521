/*
 * Applies one SecurityType choice to WCF bindings by setting the security mode and credential
 * types. Each concrete overload ignores a null binding and leaves the binding untouched for values
 * it has no case for. The Binding overload picks the matching overload by runtime type, so callers
 * holding only the base type can use the same entry point.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using SYRERIX.Common;

namespace MelmeLin.Common.WCF
{
    /// <summary>
    /// Статический класс, содержит логику установки параметров безопасности для WCF соединений.
    /// </summary>
    public static class BindingHelper
    {
        /// <summary>
        /// For TCP, only Windows and None change anything. Windows selects transport-level Windows
        /// authentication and also stores Windows as the message credential, which WCF uses only if
        /// the mode is switched to a message-based one.
        /// </summary>
        public static void SetSecurityType(NetTcpBinding binding, SecurityType securityType)
        {
            if (binding != null)
            {
                switch (securityType)
                {
                    case SecurityType.Windows:
                        // Transport безопасность
                        binding.Security.Mode = SecurityMode.Transport;
                        // A fresh TcpTransportSecurity drops any transport settings made earlier
                        // on this binding, so only the credential type set below differs from the
                        // defaults.
                        binding.Security.Transport = new TcpTransportSecurity();
                        binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;

                        // Message безопасность
                        binding.Security.Message = new MessageSecurityOverTcp();
                        binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                        break;

                    // Basic and NTLM have no TCP case here, so the binding keeps whatever mode and
                    // credentials it already had.
                    case SecurityType.Basic:
                    case SecurityType.NTLM:
                        break;

                    case SecurityType.None:
                        binding.Security.Mode = SecurityMode.None;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Every authenticated choice uses TransportCredentialOnly, which authenticates at the HTTP
        /// level without TLS, so these settings suit http endpoints. The proxy credential type
        /// mirrors the client one, so an authenticating proxy gets the same scheme.
        /// </summary>
        public static void SetSecurityType(BasicHttpBinding binding, SecurityType securityType)
        {
            if (binding != null)
            {
                switch (securityType)
                {
                    case SecurityType.Windows:
                        // Transport
                        binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Windows;
                        break;

                    case SecurityType.Basic:
                        binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                        break;

                    case SecurityType.NTLM:
                        binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Ntlm;
                        break;

                    // None changes only the mode. Credential types set by an earlier call stay on
                    // the binding but are no longer applied.
                    case SecurityType.None:
                        binding.Security.Mode = BasicHttpSecurityMode.None;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Over WSHttpBinding the authenticated choices need HTTPS. Windows adds a Windows
        /// credential inside the message on top of transport security, while Basic and NTLM
        /// authenticate at the HTTP layer and set the message credential to None.
        /// </summary>
        public static void SetSecurityType(WSHttpBinding binding, SecurityType securityType)
        {
            if (binding != null)
            {
                switch (securityType)
                {
                    case SecurityType.Windows:
                        binding.Security.Mode = SecurityMode.TransportWithMessageCredential;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                        binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                        break;
                    case SecurityType.Basic:
                        binding.Security.Mode = SecurityMode.Transport;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                        binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                        break;
                    case SecurityType.NTLM:
                        binding.Security.Mode = SecurityMode.Transport;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
                        binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                        break;

                    case SecurityType.None:
                        binding.Security.Mode = SecurityMode.None;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches on runtime type, testing BasicHttpBinding, then NetTcpBinding, then
        /// WSHttpBinding. Any other binding, or null, is left unchanged without an error, so a
        /// custom binding must have its security set elsewhere.
        /// </summary>
        public static void SetSecurityType(Binding baseBinding, SecurityType securityType)
        {
            BasicHttpBinding basicBinding = baseBinding as BasicHttpBinding;
            if (basicBinding != null)
            {
                SetSecurityType(basicBinding, securityType);
                return;
            }

            NetTcpBinding tcpBinding = baseBinding as NetTcpBinding;
            if (tcpBinding != null)
            {
                SetSecurityType(tcpBinding, securityType);
                return;
            }

            WSHttpBinding wsBinding = baseBinding as WSHttpBinding;
            if (wsBinding != null)
            {
                SetSecurityType(wsBinding, securityType);
                return;
            }
        }
    }
}
