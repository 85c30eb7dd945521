using System;
using System.Security;
using System.Security.Authentication;
using Aladdin.CAPI.Localization;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
  /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Class[@name='AuthenticationException']/*"/>
  public class AuthenticationException : System.Security.Authentication.AuthenticationException
  {
    #region Constructors

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(String, Exception)']/*"/>
    [Debug.Method]
    public AuthenticationException(string message, Exception exception) : 
      base(message, exception) {}

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(String)']/*"/>
    [Debug.Method]
    public AuthenticationException(string message) : 
      base(message) {}

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(Exception)']/*"/>
    [Debug.Method]
    public AuthenticationException(Exception exception) : 
      base(Aladdin.CAPI.Localization.Message.E_AUTHENTICATION_FAILED, exception) {}

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='()']/*"/>
    [Debug.Method]
    public AuthenticationException() :
      base(Aladdin.CAPI.Localization.Message.E_AUTHENTICATION_FAILED) {}
    #endregion
  }
}
