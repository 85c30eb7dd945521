// The member of the crypto façade MelmeLin.CryptoCore (057) that 053 calls, over 055's token
// interfaces, while 057 is not in the build. 057's applet model carries the DS PIN status; 055's
// ITokenApplet gives none, so no status is known. It is internal, so it meets no other assembly.
// When 057 is built, this folder goes and 053 references 057.
using System;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CryptoCore.Model
{
    internal class DsPinStatus
    {
        public Boolean IsSet { get; set; }
        public Boolean IsLocked { get; set; }
    }

    internal static class DsPinStatusExtention
    {
        public static DsPinStatus GetDsPinStatus(this ITokenApplet tokenApplet)
        {
            return null;
        }
    }
}
