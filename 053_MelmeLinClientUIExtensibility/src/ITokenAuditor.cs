/*
 * Returns physical tokens, or refreshes the list and reports added and removed tokens through out
 * parameters.
 */
using MelmeLin.Common.Tokens;

namespace MelmeLin.Client.UI.Extensibility
{
    public interface ITokenAuditor
    {
        IPhysicalToken[] GetTokens();

        IPhysicalToken[] RefreshTokensList (out IPhysicalToken[] AddedTokens, out IPhysicalToken[] RemovedTokens, ECommandSource source);
    }
}
