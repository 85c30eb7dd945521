/*
 * Extends the token service with digital-signature sessions, opened either from an existing
 * session or from token and applet ids with user and DS PINs. It also adds sessions opened with an
 * extended authentication type, PIN change and set per authentication type, and a query of the
 * algorithms a provider supports in an applet.
 */
using System;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using MelmeLin.CAPI.Adapter.Model;
using MelmeLin.CAPI.Adapter.KeyContainer;
using MelmeLin.CAPI.Adapter.UI;

namespace MelmeLin.Common.Tokens
{
    internal interface ITokenServiceExt : ITokenService
    {
        ITokenSession OpenDigitalSignSession(
            ITokenSession session, 
            string userPin, 
            string dsPin
        );

        ITokenSession OpenDigitalSignSession(
           string tokenId,
           string appletId,
           string userPin,
           string dsPin
        );

        ITokenSession OpenSession(
            string tokenId,
            string appletId,
            TokenAuthTypeExt authType,
            string auth
        );

        void ChangePin(ITokenSession session, TokenAuthTypeExt tokenAuthType, string newPin);

        void SetPin(ITokenSession session, TokenAuthTypeExt tokenAuthType, string newPin);

        AlgTypeEnum[] GetAppletProviderAlgs(Guid appletId, string provName);
    }                                 
}
