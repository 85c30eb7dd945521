/*
 * Choices for unlocking a user PIN: SoPIN or PUK.
 */
namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public enum UserPinUnlockMethod
    {
        SoPIN,
        PUK,
    }
}
