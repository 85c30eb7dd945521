using System.Data.Linq;
using System.Data.Linq.Mapping;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.Crypto
{
  /// <summary>
  /// The handler gets the reader, session, applet and an authenticator whose ValidateCredentials
  /// checks the credential, and returns that result.
  /// </summary>
  public delegate IAuthResult AuthDelegate(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator);

  public enum CredentialInputType
  {
    New,
    Existing
  }

  public enum AuthScope
  {
    Token,
    Container,
  }

  public enum AuthActionType
  {
    Unspecified,
    CreateContainer,
    DeleteContainer,
    OpenContainer,
    AccessToPrivateKey
  }
  
  /// <summary>
  /// Data is untyped, so its content depends on the authenticator that produced it.
  /// </summary>
  public interface IAuthResult
  {
    object Data 
    {
      get;
    }
  }

  public interface IAuthenticator
  {
    AuthFactorType AuthType 
    { 
      get;
    }
    IAuthResult ValidateCredentials(IAppletCredential credential);
    CredentialInputType CredentialInputType 
    {
      get;
    }

    AuthScope AuthScope
    {
      get;
    }

    /// <summary>
    ///  for first .net 3.5 / 4.0 UNSP password auth - card type ID - only test version
    /// </summary>
    string AuthObjectName
    {
      get;
    }
  }
}
