/*
 * PIN credential together with the token PIN type it targets. Both constructors pass the PIN to
 * Helpers.CheckNullOrEmpty, and the one-argument form sets PinType to User.
 */
using SYRERIX.Common;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter
{
    class PinCredentials : IAppletCredential
    {
        #region IAppletCredential Members

        public string Pin { get; private set; }
        public TokenAuthTypeExt PinType { get; private set; }

        public PinCredentials(string pin)
        {
            Helpers.CheckNullOrEmpty(pin, "Pin");
            Pin = pin;
            PinType = TokenAuthTypeExt.User;
        }

        public PinCredentials(string pin, TokenAuthTypeExt pinType)
        {
            Helpers.CheckNullOrEmpty(pin, "Pin");
            Pin = pin;
            PinType = pinType;
        }

        #endregion
    }
}
