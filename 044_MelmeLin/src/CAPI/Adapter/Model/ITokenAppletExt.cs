/*
 * Extends the applet type with a settable list of supported provider names, and the token applet
 * with the status and policy of the user PIN, the signature PIN and the PUK.
 */
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using Aladdin.GUI;


namespace MelmeLin.CAPI.Adapter.Model
{
    public interface IAppletTypeExt : IAppletType
    {
        string[] SupportedProviders { get; set; }        
    }

    public interface ITokenAppletExt : ITokenApplet
    {
        AuthenticatorStatus UserPinStatus { get; }
        AuthenticatorStatus DsPinStatus { get; }
        AuthenticatorStatus PukStatus { get; }

        AuthenticatorPolicy UserPinPolicy { get; }
        AuthenticatorPolicy DsPinPolicy { get; }
    }
}
