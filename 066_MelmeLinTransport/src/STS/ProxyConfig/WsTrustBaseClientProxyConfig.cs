/*
 * Client version and workstation values for the STS proxies, plus a callback returning password
 * credentials for a requested credential type.
 */
using System;
using MelmeLin.Common;

namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class WsTrustBaseClientProxyConfig : WsTrustTransportProxyConfig
  {
    public string ClientAssemblyVersion;
    public string ClientTransportVersion;
    public string WorkstationFullName;
    public Func<EClientCredentialType, PasswordCredentials> GetUserNameAndPassword;
  }
}
