/*
 * Adds no fields; gives silent re-authentication proxies their own config type.
 */
namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustSilentReAuthClientProxyConfig:WsTrustBaseClientProxyConfig
  {
  }//end WsTrustSilentReAuthClientProxyConfig
}
