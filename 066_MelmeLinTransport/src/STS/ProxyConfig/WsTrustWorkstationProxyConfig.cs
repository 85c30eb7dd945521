/*
 * Workstation proxy config: auto-authentication settings plus workstation identifier, DNS name and
 * operating system name and version.
 */
using MelmeLin.Common;

namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustWorkstationProxyConfig : WsTrustAutoAuthenticationClientProxyConfig
  {
    public string WorkstationNonDomainEnternalId;
    public string DnsName;
    public string OSName;
    public string OSVersion;
  }//end WsTrustWorkstationProxyConfig
}
