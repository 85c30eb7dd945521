using Aladdin.CAPI;
using Aladdin.GUI;
using SYRERIX.Common;
using SYRERIX.AccessCommon;

using MelmeLin.CAPI.Adapter.UI;
using MelmeLin.Common.Tokens;
using Aladdin.GUI.Localization;

namespace MelmeLin.Common.Crypto
{
    /// <summary>
    /// Authenticator that also reports which extended authentication type it stands for.
    /// </summary>
    internal interface IAuthenticatorExt : IAuthenticator
    {
        TokenAuthTypeExt TokenAuthType { get; }
    }
}
