// The members of the crypto façade MelmeLin.CryptoCore (057) that 056 (and 053, 067) call, over 055's crypto
// interfaces, while 057 is not in the build. 057 wraps the adapter (044) for token lock states,
// PIN policies and the fingerprint forms; here only what 055's interfaces give is known: no lock
// state or policy is read, and there is no fingerprint form. When 057 is built, this folder goes
// and 056 references 057.
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CryptoCore.Model
{
    public class AuthenticatorPolicy
    {
        public Boolean UseUpperCaseLetters { get; set; }
        public Boolean UseLowerCaseLetters { get; set; }
        public Boolean UseDigits { get; set; }
        public Boolean UseSpecial { get; set; }
        public Boolean MustBeChanged { get; set; }
        public UInt32 MinLengthAddition { get; set; }
    }

    public class AuthenticatorStatus
    {
        public Boolean IsSet { get; set; }
        public UInt32 MaxErrorCount { get; set; }
        public UInt32 ErrorCount { get; set; }
        public Boolean IsLocked
        {
            get { return ErrorCount >= MaxErrorCount; }
        }
    }

    public static class TokenAppletExtention
    {
        /// <summary>The adapter's applet model carries the statuses; 055's ITokenApplet gives none.</summary>
        public static AuthenticatorStatus GetUserPinStatus(this ITokenApplet tokenApplet)
        {
            return null;
        }

        public static AuthenticatorStatus GetPukStatus(this ITokenApplet tokenApplet)
        {
            return null;
        }

        public static AuthenticatorPolicy GetUserPinPolicy(this ITokenApplet tokenApplet)
        {
            return null;
        }

        public static AuthenticatorPolicy GetDsPinPolicy(this ITokenApplet tokenApplet)
        {
            return null;
        }

        public static AuthenticatorStatus GetDsPinStatus(this ITokenApplet tokenApplet)
        {
            return null;
        }
    }
}

namespace MelmeLin.CryptoCore.UI
{
    public class FingerPrintsSettings
    {
        public Int32 MaxFingers { get; set; }
        public Int32 ImageQuality { get; set; }
        public FarLevel FarLevel { get; set; }
        public Int32 EnrollTimeout { get; set; }
        public IFingerPrintReader[] Readers { get; set; }
        public String SaveImagePath { get; set; }
    }

    /// <summary>Lock state of a token's authenticator; 055's ITokenSession names only the token, so nothing is known to be locked.</summary>
    public class TokenLockState
    {
        public TokenLockState(ITokenSession session, AuthFactorType authFactorType)
        {
        }

        public string AppletLabel { get; private set; }
        public bool IsLocked { get; private set; }
        public bool IsPinLocked { get; private set; }
        public bool IsBioLocked { get; private set; }
        public bool? IsPukLocked { get; private set; }
        public uint? PUKTrysCurrent { get; private set; }
        public uint? PUKTrysMax { get; private set; }
        public uint? UserTrysCurrent { get; private set; }

        public void Refresh()
        {
        }

        public void ShowCurrentTrys(TokenAuthType tokenAuthType = TokenAuthType.User)
        {
        }
    }

    public class FingerPrintsAuthForm : IFingerPrintsAuthForm
    {
        private readonly IFingerPrintsAuthForm internalForm;

        public FingerPrintsAuthForm(IFingerPrintsAuthForm form)
        {
            internalForm = form;
        }

        public IMatchTemplate[] MatchTemplates { get { return internalForm.MatchTemplates; } }
        public string Pin { get { return internalForm.Pin; } }

        public DialogResult ShowDialog(IWin32Window window)
        {
            return internalForm.ShowDialog(window);
        }

        public void Dispose()
        {
            internalForm.Dispose();
        }
    }

    public class FingerPrintsEnrollForm : IFingerPrintsEnrollForm
    {
        private readonly IFingerPrintsEnrollForm internalForm;

        public FingerPrintsEnrollForm(IFingerPrintsEnrollForm form)
        {
            internalForm = form;
        }

        public IEnrollTemplate[] EnrollTemplates
        {
            get { return internalForm.EnrollTemplates; }
            set { internalForm.EnrollTemplates = value; }
        }

        public IEnrollTemplate CurrentTemplate { get { return internalForm.CurrentTemplate; } }

        public DialogResult ShowDialog(IWin32Window window)
        {
            return internalForm.ShowDialog(window);
        }

        public void Dispose()
        {
            internalForm.Dispose();
        }
    }

    public class BioFormFactory
    {
        public BioFormFactory(ITokenService tokenService)
        {
        }

        public BioFormFactory(ITokenService tokenService, FingerPrintsSettings settings)
        {
        }

        public string PredefinedPinValue { get; set; }

        public virtual FingerPrintsEnrollForm CreateEnrollForm(Int32 fingerNumber)
        {
            throw new NotSupportedException("Fingerprint forms come with MelmeLin.CryptoCore.");
        }

        public FingerPrintsAuthForm CreateAuthForm(IFingerInfo[] fingers, AuthFactorType authType, Boolean bioIsLocked = false)
        {
            throw new NotSupportedException("Fingerprint forms come with MelmeLin.CryptoCore.");
        }
    }
}

namespace MelmeLin.CryptoCore
{
    public static class CryptoService
    {
        /// <summary>Decodes DER-encoded PKCS#9 attributes (SET OF Attribute), as signed attributes of a CMS signer.</summary>
        public static CryptographicAttributeObjectCollection GetCryptographicAttributeObjectCollection(byte[] encodedAttributes)
        {
            throw new NotSupportedException("Attribute decoding comes with MelmeLin.CryptoCore.");
        }
    }

    /// <summary>The token service of the adapter; the applet types come from it.</summary>
    public class TokenService
    {
        public IAppletType[] GetSupportedApplets()
        {
            return new IAppletType[0];
        }
    }

    /// <summary>A PIN and the authenticator it is for.</summary>
    public class PinCredential : IAppletCredential
    {
        public string Pin { get; set; }
        public TokenAuthType TokenAuthType { get; set; }
    }

    /// <summary>A PIN authenticator of a token.</summary>
    public class PinAuthenticator
    {
        public TokenAuthType TokenAuthType { get; private set; }

        public static IAppletCredential CreateCredentials(string pin, TokenAuthType tokenAuthType = TokenAuthType.User)
        {
            return new PinCredential { Pin = pin, TokenAuthType = tokenAuthType };
        }

        public static PinAuthenticator GetAuthenticator(IAuthenticator authenticator)
        {
            return authenticator.AuthType == AuthFactorType.Pin ? new PinAuthenticator { TokenAuthType = TokenAuthType.User } : null;
        }
    }

    /// <summary>A fingerprint authenticator; 055's token service hands out none that 056 can tell apart.</summary>
    public class BioAuthenticator
    {
        public IFingerInfo[] Info { get; private set; }
        public AuthFactorType AuthType { get; private set; }

        public IAuthResult ValidateCredentials(IAppletCredential credential)
        {
            throw new NotSupportedException("Fingerprint credentials come with MelmeLin.CryptoCore.");
        }

        public static BioAuthenticator GetAuthenticator(IAuthenticator authenticator)
        {
            return null;
        }

        public static IAppletCredential CreateCredentials(string pin)
        {
            throw new NotSupportedException("Fingerprint credentials come with MelmeLin.CryptoCore.");
        }

        public static IAppletCredential CreateCredentials(IMatchTemplate matchTemplate)
        {
            throw new NotSupportedException("Fingerprint credentials come with MelmeLin.CryptoCore.");
        }

        public static IAppletCredential CreateCredentials(string pin, IMatchTemplate matchTemplate)
        {
            throw new NotSupportedException("Fingerprint credentials come with MelmeLin.CryptoCore.");
        }
    }
}
