/*
 * Proxy base that runs each service call under a lock, authenticating first with the configured
 * priority credential type and switching to the other type, Windows or Token, when the call fails.
 * The generic overload retries once with the other type; the void overload only authenticates with
 * it and rethrows.
 */
using System;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Transport.STS.Proxies
{
  public abstract class WsTrustAutoAuthenticationClientProxy<T> : WsTrustSilentReAuthProxy<T>
    where T: class
  {
    /// <summary>
    /// Serializes calls, so that a credential switch and the call made with it cannot interleave
    /// with another thread.
    /// </summary>
    private readonly object m_Locker = new object();
    private readonly ILog Logger = LogManager.GetLogger("WsTrustAutoAuthenticationClientProxy");

    protected WsTrustAutoAuthenticationClientProxy(WsTrustAutoAuthenticationClientProxyConfig config) : base(config)
    {
      // Authentication before the first call uses the priority type.
      CurrentCredentialsType = config.PriorityCredentialType;
    }

    /// <summary>
    /// Credential type of the next authentication.
    /// </summary>
    protected EClientCredentialType CurrentCredentialsType { get; set; }

    private WsTrustAutoAuthenticationClientProxyConfig Config
    {
      // The constructor accepts only this config type, so the cast is expected to give back that
      // config.
      get { return _config as WsTrustAutoAuthenticationClientProxyConfig; }
    }

    [Trace]
    protected override void InvokeWithValidation(Action<T> action)
    {
      lock(m_Locker)
      {        
        if(Config.PriorityCredentialType == EClientCredentialType.Windows)
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            // Mono has no federation binding, whose channel would fetch the token on the call
            // (here and below): the token is fetched first, with the type of this attempt.
            AuthenticateIsNeed();
            base.InvokeWithValidation(action);
          }
          catch(Exception)
          {
            // Each call resets the type to the priority one first, so this switch does not carry
            // over to the next call; the other type is authenticated and the error goes to the
            // caller without a retry.
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
            throw;
          }
        }
        else
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
            base.InvokeWithValidation(action);
          }
          catch(Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            AuthenticateIsNeed();
            throw;
          }
        }
      }
    }

    [Trace]
    protected override TResult InvokeWithValidation<TResult>(Func<T, TResult> action)
    {
      lock(m_Locker)
      {        
        if (Config.PriorityCredentialType == EClientCredentialType.Windows)
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            AuthenticateIsNeed();
            return base.InvokeWithValidation(action);
          }
          catch (Exception)
          {
            // The error is swallowed: after authenticating with the other type, control falls
            // through to the single retry below.
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
          }
        }
        else
        {
          try
          {
            CurrentCredentialsType = EClientCredentialType.Token;
            AuthenticateIsNeed();
            return base.InvokeWithValidation(action);
          }
          catch (Exception)
          {
            CurrentCredentialsType = EClientCredentialType.Windows;
            AuthenticateIsNeed();
          }          
        }
        // Reached only after a failed first attempt; an exception from this retry goes to the
        // caller.
        return base.InvokeWithValidation(action);
      }
    }

    /// <summary>
    /// Authenticates with the current credential type unless a token is held (Authenticate does
    /// nothing then); the priority type first, the other one after a failed call.
    /// </summary>
    [Trace]
    public void AuthenticateIsNeed()
    {
      Authenticate(CurrentCredentialsType);
    }
  }//end WsTrustAutoAuthenticationClientProxy
}
