/*
 * Root of the proxy config hierarchy: STS and business service addresses plus connection flags.
 */
namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustTransportProxyConfig
  {
    public string StsAddress;
    public string BlServiceAddress;
    public bool DisableCrlValidation;
    public bool NeedReconfiguration;
    public bool EstablishSecurityContext;
    public bool UseLegacyEndpoint;
  }
}
