/*
 * Translates cipher-mode and padding-mode enumeration values between the .NET
 * System.Security.Cryptography types and the Aladdin.CAPI types, in both directions. Each method
 * is a single switch over the members both sides share, and any other value falls back to a
 * default instead of throwing.
 */
namespace Aladdin.CAPI.ANSI.NET
{
    // вспомогательные процедуры
    static class Tools
    {
        public static Aladdin.CAPI.CipherMode ConvertCipherMode(System.Security.Cryptography.CipherMode mode)
        {
            switch (mode)
            {
            case System.Security.Cryptography.CipherMode.CBC: return Aladdin.CAPI.CipherMode.CBC;
            case System.Security.Cryptography.CipherMode.ECB: return Aladdin.CAPI.CipherMode.ECB;
            case System.Security.Cryptography.CipherMode.OFB: return Aladdin.CAPI.CipherMode.OFB;
            case System.Security.Cryptography.CipherMode.CFB: return Aladdin.CAPI.CipherMode.CFB;
            // Any other .NET mode, such as CTS, becomes ECB, so converting it back does not give
            // the original value.
            default: return Aladdin.CAPI.CipherMode.ECB;
            }
        }
        public static System.Security.Cryptography.CipherMode ConvertCipherMode(Aladdin.CAPI.CipherMode mode)
        {
            switch (mode)
            {
            case Aladdin.CAPI.CipherMode.CBC: return System.Security.Cryptography.CipherMode.CBC;
            case Aladdin.CAPI.CipherMode.ECB: return System.Security.Cryptography.CipherMode.ECB;
            case Aladdin.CAPI.CipherMode.OFB: return System.Security.Cryptography.CipherMode.OFB;
            case Aladdin.CAPI.CipherMode.CFB: return System.Security.Cryptography.CipherMode.CFB;
            // Aladdin modes other than the four listed also map to ECB.
            default: return System.Security.Cryptography.CipherMode.ECB;
            }
        }
        public static Aladdin.CAPI.PaddingMode ConvertPaddingMode(System.Security.Cryptography.PaddingMode padding)
        {
            switch (padding)
            {
            case System.Security.Cryptography.PaddingMode.None: return Aladdin.CAPI.PaddingMode.None;
            case System.Security.Cryptography.PaddingMode.PKCS7: return Aladdin.CAPI.PaddingMode.PKCS7;
            // Other .NET paddings, such as Zeros, ANSIX923 or ISO10126, are reported as PKCS7, so
            // callers cannot tell them apart from real PKCS7.
            default: return Aladdin.CAPI.PaddingMode.PKCS7;
            }
        }
        public static System.Security.Cryptography.PaddingMode ConvertPaddingMode(Aladdin.CAPI.PaddingMode padding)
        {
            switch (padding)
            {
            case Aladdin.CAPI.PaddingMode.None: return System.Security.Cryptography.PaddingMode.None;
            case Aladdin.CAPI.PaddingMode.PKCS7: return System.Security.Cryptography.PaddingMode.PKCS7;
            // Aladdin paddings other than None and PKCS7 map to PKCS7.
            default: return System.Security.Cryptography.PaddingMode.PKCS7;
            }
        }
    }
}
