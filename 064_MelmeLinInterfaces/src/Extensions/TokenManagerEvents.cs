/*
 * Parameter objects for token operation extensions. Each type derives from TokenExtensionParams,
 * which carries the command context and the token. Some add data for their operation, such as lock
 * state, revoke purpose, a replacement token, applets or a user. The ToString overrides build
 * short log strings from token ids.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Interfaces.Extensions
{
    public class TokenExtensionParams
    {
        public ICommandContext Context { get; set; }
        public Token Token { get; set; }

        /// <summary>
        /// Reads Token.Id, so Token must be set before calling; e.g. Id 7 gives "TokenId=7.".
        /// </summary>
        public override string ToString()
        {
            return string.Format("TokenId={0}.", Token.Id);
        }
    }

    public class LockTokenExtensionParams : TokenExtensionParams
    {
        public bool IsLocked { get; set; }
        public TokenLockReason Reason { get; set; }
        public override string ToString()
        {
            return string.Format("TokenId={0}, IsLocked={1}.", Token.Id, IsLocked);
        }
    }

    public class RevokeTokenExtensionParams : TokenExtensionParams
    {
        public TokenRevokePurpose RevokePurpose { get; set; }
    }

    public class RevokeTokenWithRestoreExtensionParams : RevokeTokenExtensionParams
    {
        public Token NewToken { get; set; }

        /// <summary>
        /// Reads both Token.Id and NewToken.Id, so both must be set; e.g. "TokenId=7,
        /// NewTokenId=9.".
        /// </summary>
        public override string ToString()
        {
            return string.Format("TokenId={0}, NewTokenId={1}.", Token.Id, NewToken.Id);
        }
    }

    #region ReturnTokenExtension

    public class ReturnTokenExtensionParams : TokenExtensionParams
    {
        public int ReturnedTokenId { get; set; }
    }

    #endregion

    /// <summary>
    /// Empty subclasses add no members and differ from the base only by their type.
    /// </summary>
    public class ImportTokenExtensionParams : TokenExtensionParams
    {
    }

    public class UpdateTokenExtensionParams : TokenExtensionParams
    {
    }

    public class PreRegisterTokenExtensionParams : TokenExtensionParams
    {
    }

    public class RegisterTokenExtensionParams : TokenExtensionParams
    {
        public Applet[] Applets { get; set; }
        public TokenRegistrationSource registrationContext { get; set; }
    }

    public class LinkTokenUserExtensionParams : TokenExtensionParams
    {
        public User User { get; set; }
    }

    public class UnLinkTokenUserExtensionParams : TokenExtensionParams
    {
    }

    public class EnrollTokenExtensionParams : TokenExtensionParams
    {
    }
}
