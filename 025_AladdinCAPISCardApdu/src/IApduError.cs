/*
 * Declares reading a 16-bit error code from a raw APDU response and handling that code.
 */
#pragma warning disable CS1591

namespace Aladdin.CAPI.SCard.Apdu
{
    public interface IApduError
    {
        ushort ExtractErrorCode(byte[] apdu_response);
        void ThrowError(ushort error);
    }
}
