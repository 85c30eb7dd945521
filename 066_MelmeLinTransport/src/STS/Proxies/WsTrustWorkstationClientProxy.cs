/*
 * Specializes the auto-authenticating WS-Trust proxy for a workstation client. It swaps in
 * workstation request and response serializers and adds the workstation's full name, DNS name, OS
 * name and OS version from the config to every request's properties.
 */
using Microsoft.IdentityModel.Protocols.WSTrust;
using ProxyConfig = MelmeLin.Transport.STS.ProxyConfig;
using MelmeLin.Transport.STS.Serializers.ResponseSerializers;

namespace MelmeLin.Transport.STS.Proxies
{
    public abstract class WsTrustWorkstationClientProxy<T> : WsTrustAutoAuthenticationClientProxy<T> where T : class
    {
        protected WsTrustWorkstationClientProxy(ProxyConfig.WsTrustWorkstationProxyConfig config) : base(config) { }

        protected override WSTrustResponseSerializer CustomResponseSerializer
        {
            get { return new Serializers.ResponseSerializers.WorkstationClientResponseSerializer(); }
        }

        protected override WSTrustRequestSerializer CustomRequestSerializer
        {
            get { return new Serializers.RequestSerializers.WorkstationRequestSerializer(); }
        }

        protected override void AddCommonClientHeaders(RequestSecurityToken rst)
        {
            // The base headers are written first, so these four keys overwrite any value the base
            // set under the same key.
            base.AddCommonClientHeaders(rst);
            // The constructor requires a WsTrustWorkstationProxyConfig; any other config type
            // makes this cast null and the property reads below throw.
            var config = _config as ProxyConfig.WsTrustWorkstationProxyConfig;
            rst.Properties[MelmeLin.Common.ClaimsIdentity.JmsAuthInfo.JmsClientWorkstationFullName]
                = config.WorkstationFullName;
            rst.Properties[MelmeLin.Common.ClaimsIdentity.JmsClaimsWorkstationAccountIdentity.JmsClientDnsName]
                = config.DnsName;
            rst.Properties[MelmeLin.Common.ClaimsIdentity.JmsClaimsWorkstationAccountIdentity.JmsClientOSName]
                = config.OSName;
            rst.Properties[MelmeLin.Common.ClaimsIdentity.JmsClaimsWorkstationAccountIdentity.JmsClientOSVersion]
                = config.OSVersion;
        }
    }
}
