/*
 * Extends the token service with a credentials event, digital-signature sessions that take both a
 * user PIN and a DS PIN, and sessions for any TokenAuthType. It adds PIN change and set per auth
 * type, plus queries for algorithms and card readers.
 */
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.Tokens
{
  public interface ITokenService2 : ITokenService
  {
    event CredentialsDelegate OnCredentialsPresent;

    ITokenSession OpenDigitalSignSession(ITokenSession session, string userPin, string dsPin);
    ITokenSession OpenDigitalSignSession(string tokenId, string appletId, string userPin, string dsPin);

    ITokenSession OpenSession(string tokenId, string appletId, TokenAuthType authType, string auth);

    void ChangePin(ITokenSession session, TokenAuthType tokenAuthType, string newPin);
    void SetPin(ITokenSession session, TokenAuthType tokenAuthType, string newPin);

    AlgTypes[] GetAppletProviderAlgs(string appletId, string provName);
    IPhysicalToken[] GetConnectedCardReaders();
  }
}
