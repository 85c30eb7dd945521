using System;
using System.Security.Principal;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Crypto;
using MelmeLin.Transport.STS.ProxyConfig;
using MelmeLin.Transport.STS.Serializers;
using SYRERIX.Common.Tracing;
using log4net;
using Microsoft.IdentityModel.Protocols.WSTrust;
using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;

namespace MelmeLin.Transport.STS.Proxies
{
  public abstract class WsTrustAutoAuthenticationClientProxy<T> : WsTrustSilentReAuthProxy<T>
    where T: class
  {
    private readonly object m_Locker = new object();
    private readonly ILog Logger = LogManager.GetLogger("WsTrustAutoAuthenticationClientProxy");

    protected WsTrustAutoAuthenticationClientProxy(WsTrustAutoAuthenticationClientProxyConfig config) : base(config)
    {
    }

    private WsTrustAutoAuthenticationClientProxyConfig Config
    {
      get { return _config as WsTrustAutoAuthenticationClientProxyConfig; }
    }

    [Trace]
    protected override void InvokeWithValidation(Action<WSTrustChannel> action)
    {
      lock(m_Locker)
      {        
        if(Config.PriorityCredentialType == EClientCredentialType.Windows)
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            base.InvokeWithValidation(action);
          }
          catch(Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
          }
        }
        else
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            base.InvokeWithValidation(action);
          }
          catch(Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            AuthenticateIsNeed();
          }
        }
      }
    }

    [Trace]
    protected override TResult InvokeWithValidation<TResult>(Func<WSTrustChannel, TResult> action)
    {
      lock(m_Locker)
      {        
        if (Config.PriorityCredentialType == EClientCredentialType.Windows)
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            return base.InvokeWithValidation(action);
          }
          catch (Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
          }
        }
        else
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            return base.InvokeWithValidation(action);
          }
          catch (Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            AuthenticateIsNeed();
          }          
        }
        return base.InvokeWithValidation(action);
      }
    }

    [Trace]
    private void AuthenticateIsNeed()
    {
      var sts=TryCreateChannel(WindowsIdentity.GetCurrent().User.AccountDomainSid.Value);
      var request=new JmsInitializeAuthenticationRequest();
      var response=sts.Issue(request) as JmsInitializeAuthenticationResponse;
      switch (response.ClientCredentialType)
      {
        case EClientCredentialType.Windows:
           var initializeRequest=RequestSerializersManager.GetInstance()
            .GetSerializer<JmsClaimsSerializerRequestType>(JmsClaimsSerializerRequestType.UserRequestSerializer)
            .CreateRequest<JmsInitializeAuthenticationRequest,JmsInitializeAuthenticationResponse>();
            ResponseSerializersManager.GetInstance()
              .GetSerializer<SerializationType>(SerializationType.UserResponseSerializer)
              .SetResponse(response.Properties, this);
            sts.Issue(initializeRequest);
            break;
        case EClientCredentialType.Token:
          var tokenAuthenticationRequest = RequestSerializersManager.GetInstance()
            .GetSerializer<JmsClaimsSerializerRequestType>(JmsClaimsSerializerRequestType.UserRequestSerializerAuthToken)
            .CreateRequest<JmsJMSAuthenticationRequest,JmsJMSAuthenticationResponse>();
          
          JmsJMSAuthenticationResponse authenticationResponse = null;
          var userConfig = _config as WsTrustUserProxyConfig;
          CurrentTokenAuthenticator = (userConfig != null && userConfig.GetTokenAuthentication != null
                                         ? userConfig.GetTokenAuthentication(new TokenInfo
                                                                          {
                                                                              TokenId = response.TokenId,
                                                                              ModelId = response.TokenModelId,
                                                                              Label = response.Label
                                                                          })
                                         : null)
                                       ?? new StsEmptyTokenAuthentication();

          var processor = new StsClientTokenAuthProcessor(CurrentTokenAuthenticator, sts, tokenAuthenticationRequest);
          var issueToken = processor.Process((res) =>
                                             ResponseSerializersManager.GetInstance()
                                               .GetSerializer<SerializationType>(SerializationType.UserResponseSerializer)
                                               .SetResponse(res.Properties, this));
          var securityToken = Convert.ToSecurityToken(issueToken);
          lock(m_Locker)
          {
            TransportSecurityToken = securityToken;
          }
          ReplaceIssuedToken();
          this.CreateLogOnScope();
          break;
      }
    }
  }//end WsTrustAutoAuthenticationClientProxy
}
