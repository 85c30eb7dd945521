/*
 * Defines string constants that name OTP algorithms by mode (HOTP or TOTP), hash (SHA1, SHA256 or
 * SHA512) and a trailing number, each value equal to its own constant name.
 */
namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    public class OtpAlgorithmCodes
    {
        public const string HOTP_SHA1_6 = "HOTP_SHA1_6";
        public const string HOTP_SHA256_6 = "HOTP_SHA256_6";
        public const string HOTP_SHA256_7 = "HOTP_SHA256_7";
        public const string HOTP_SHA256_8 = "HOTP_SHA256_8";

        /// <summary>
        /// The TOTP group has all nine hash and number pairs, while the HOTP group above has only
        /// four.
        /// </summary>
        public const string TOTP_SHA1_6 = "TOTP_SHA1_6";
        public const string TOTP_SHA1_7 = "TOTP_SHA1_7";
        public const string TOTP_SHA1_8 = "TOTP_SHA1_8";
        public const string TOTP_SHA256_6 = "TOTP_SHA256_6";
        public const string TOTP_SHA256_7 = "TOTP_SHA256_7";
        public const string TOTP_SHA256_8 = "TOTP_SHA256_8";
        public const string TOTP_SHA512_6 = "TOTP_SHA512_6";
        public const string TOTP_SHA512_7 = "TOTP_SHA512_7";
        public const string TOTP_SHA512_8 = "TOTP_SHA512_8";
    }
}
