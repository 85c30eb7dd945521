/*
 * Keeps the applet credentials for one token in a dictionary keyed by a string. The key is built
 * from the applet id, an optional container name and the auth type. Both add overloads and both
 * get overloads build keys the same way into the one dictionary. Adding an existing key throws,
 * and looking up a missing key returns null.
 */
namespace MelmeLin.Common.Crypto
{
  using System;
  using System.Collections.Generic;
  using SYRERIX.Common;
  using MelmeLin.Common.Tokens;

  public sealed class TokenCredentials
  {
    /// <summary>
    /// Set once by the constructor and read-only afterwards.
    /// </summary>
    public string TokenId { get; private set; }

    public TokenCredentials(string tokenId)
    {
      Helpers.CheckNullOrEmpty(tokenId, "TokenId");
      TokenId = tokenId;
    }

    private void AddCredentialInternal(string key, IAppletCredential appletCredential)
    {
      // An existing key is never overwritten; a second add with the same key throws a plain
      // Exception.
      if (!m_AppletCredentials.ContainsKey(key))
      {
        m_AppletCredentials[key] = appletCredential;
      }
      else
      {
        throw new Exception("Specified applet credential already exists");
      }
    }

    public void AddAppletCredential(string appletId, TokenAuthType tokenAuthType, IAppletCredential appletCredential)
    {
      Helpers.CheckNullOrEmpty(appletId, "AppletId");
      Helpers.CheckNull(appletCredential, "AppletCredential");

      // The key is the applet id followed by the enum's string form. The container overload puts
      // the container name between them, so applet "A" with container "C" gives "AC" plus that
      // form.
      string key = appletId + tokenAuthType;
      AddCredentialInternal(key, appletCredential);
    }

    public void AddAppletCredential(string appletId, string containerName, TokenAuthType tokenAuthType, IAppletCredential appletCredential)
    {
      Helpers.CheckNullOrEmpty(appletId, "AppletId");
      Helpers.CheckNullOrEmpty(containerName, "ContainerName");
      Helpers.CheckNull(appletCredential, "AppletCredential");

      string key = appletId + containerName + tokenAuthType;
      AddCredentialInternal(key, appletCredential);
    }

    private IAppletCredential GetAppletCredentialInternal(string key)
    {
      if (m_AppletCredentials.ContainsKey(key))
      {
        return m_AppletCredentials[key];
      }
      // A missing key gives null rather than an exception, so callers must check the result.
      return null;
    }

    public IAppletCredential GetAppletCredential(string appletId, TokenAuthType tokenAuthType)
    {
      Helpers.CheckNullOrEmpty(appletId, "AppletId");

      string key = appletId + tokenAuthType;
      return GetAppletCredentialInternal(key);
    }

    public IAppletCredential GetAppletCredential(string appletId, string containerName, TokenAuthType tokenAuthType)
    {
      Helpers.CheckNullOrEmpty(appletId, "AppletId");
      Helpers.CheckNullOrEmpty(containerName, "ContainerName");

      string key = appletId + containerName + tokenAuthType;
      return GetAppletCredentialInternal(key);
    }

    private Dictionary<string, IAppletCredential> m_AppletCredentials = new Dictionary<string, IAppletCredential>();
  }
}
