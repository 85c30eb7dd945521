/*
 * Extends IAuthenticator with the authenticator's extended token authentication type, such as
 * user, admin, PUK or DS PIN.
 */
using Aladdin.CAPI;
using Aladdin.GUI;
using SYRERIX.Common;

using MelmeLin.CAPI.Adapter.UI;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Common.Crypto
{
    internal interface IAuthenticatorExt : IAuthenticator
    {
        TokenAuthTypeExt TokenAuthType { get; }
    }
}
