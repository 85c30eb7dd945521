/*
 * Plain holders for a user name and password, with an optional domain.
 */
namespace MelmeLin.Transport.STS.ProxyConfig
{
  public class PasswordCredentials
  {
    public string UserName;
    public string UserPassword;
  }

  public class DomainPasswordCredentials : PasswordCredentials
  {
    public string Domain;
  }
}
