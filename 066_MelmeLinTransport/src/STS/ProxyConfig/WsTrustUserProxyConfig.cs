/*
 * The user proxy config adds a factory that builds the token authenticator from a TokenInfo, which
 * names the token by its id, model and label.
 */
using System;
using MelmeLin.Common.Tokens.Authentication;

namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustUserProxyConfig : WsTrustSilentReAuthClientProxyConfig
  {
      public Func<TokenInfo, IStsClientTokenAuthentication> GetTokenAuthentication;
  }

  //public class for transfer abstract token for create sts token authentication
  public class TokenInfo
  {
      public string TokenId;
      public string ModelId;
      public string Label;
  }
}
