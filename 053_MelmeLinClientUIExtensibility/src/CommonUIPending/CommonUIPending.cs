// The members of MelmeLin.Common.UI (056) and MelmeLin.CryptoCore (057) that 053 calls, over 055's
// token and crypto interfaces, while 056 and 057 are not in the build. They are internal, so they
// meet no other assembly. 056 shows the PIN dialogs for token logons and picks the label of the
// token's preferred applet; here no PIN dialog is shown (the crypto service's own path runs with
// no handler) and the first applet's label and serial are given. 057's applet model carries the
// DS PIN status; 055's ITokenApplet gives none. When 056 and 057 are built, this folder goes and
// 053 references them.
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Common.UI
{
    internal class TokenAuthHelper
    {
        public TokenAuthHelper(Form parentForm, ITokenService tokenService)
        {
        }

        public void RunWithAuth(ICryptoService service, Action action)
        {
            if (action != null)
                action();
        }
    }

    internal static class TokenExtensionMethods
    {
        public static string GetTokenSerial(this IPhysicalToken token)
        {
            if (token != null && token.Applets != null && token.Applets.Length > 0)
                return token.Applets.First().SerialNumber;
            return Messages.MetaToken_NotAvaliable;
        }

        public static string GetTokenLabel(this IPhysicalToken token)
        {
            if (token != null && token.Applets != null && token.Applets.Length > 0)
                return token.Applets.First().Label;
            return Messages.MetaToken_NotAvaliable;
        }

        public static string GetTokenSerial(this Token token)
        {
            if (token != null && token.Applets != null && token.Applets.Count > 0)
                return token.Applets.First().SerialNumber;
            return Messages.MetaToken_NotAvaliable;
        }

        public static string GetTokenLabel(this Token token)
        {
            if (token != null && token.Applets != null && token.Applets.Count > 0)
                return token.Applets.First().Label;
            return Messages.MetaToken_NotAvaliable;
        }
    }
}

namespace MelmeLin.CryptoCore.Model
{
    internal class AuthenticatorStatus
    {
        public Boolean IsSet { get; set; }
        public Boolean IsLocked { get; set; }
    }

    internal static class TokenAppletExtention
    {
        public static AuthenticatorStatus GetDsPinStatus(this ITokenApplet tokenApplet)
        {
            return null;
        }
    }
}
