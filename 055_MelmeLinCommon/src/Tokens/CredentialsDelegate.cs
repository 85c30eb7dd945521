/*
 * Callback carrying token ID, applet ID, auth type and the presented credential.
 */
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.Tokens
{
  public delegate void CredentialsDelegate(string tokenId, string appletId, TokenAuthType tokenAuthType, IAppletCredential appletCredential);
}
