/*
 * Adds the credential type that the auto-authentication proxy tries first on each call.
 */
namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustAutoAuthenticationClientProxyConfig : WsTrustSilentReAuthClientProxyConfig
  {
    public EClientCredentialType PriorityCredentialType;
  }//end WsTrustAutoAuthenticationClientProxyConfig
}
