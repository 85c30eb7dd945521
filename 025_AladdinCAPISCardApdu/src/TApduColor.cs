/*
 * Values returned by IApduInfo.Color, stored as uint; UNKNOWN, zero, is the only named member.
 */
#pragma warning disable CS1591

namespace Aladdin.CAPI.SCard.Apdu
{
    public enum TApduColor : uint
    {
        UNKNOWN = 0,
    }
}
