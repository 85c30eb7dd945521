/*
 * Authentication roles for extended sessions; Undefine is 0, the default value.
 */
namespace MelmeLin.Common.Tokens
{
    public enum TokenAuthTypeExt
    {
        Undefine = 0,
        User = 1,
        Admin = 2,
        PUK = 3,
        DSPIN = 4,
    }
}
