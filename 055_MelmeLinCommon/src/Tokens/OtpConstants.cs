/*
 * Shared limits for token counters, plus password-quality rules for encryption passwords and OTP
 * PINs.
 */
using SYRERIX.Common.Passwords;

namespace MelmeLin.Common.Tokens {
   public static class OtpConstants {
      public const int MAX_OTP_COUNTERS     = 1000000;
      public const int MAX_MSG_TOKEN_COUNTERS = 1000000;
      public const int MAX_U2F_TOKEN_COUNTERS = 1000000;
      /// <summary>
      /// The sum of the three per-kind limits, 3,000,000, which fits within int.
      /// </summary>
      public const int TOTAL_COUNTERS       = MAX_OTP_COUNTERS + MAX_MSG_TOKEN_COUNTERS + MAX_U2F_TOKEN_COUNTERS;


      public static readonly PasswordQuality EncryptionPasswordQuality =
         new PasswordQuality {
            Min   = 20,
            Upper = 2,
            Lower = 2,
            Number= 2,
            Special=2
         };

      /// <summary>
      /// Only the minimum length of 4 is set; the other quality fields keep their defaults.
      /// </summary>
      public static readonly PasswordQuality OtpPinQuality =
         new PasswordQuality {
            Min = 4
         };

      public const int IVLength = 20;
   }//public static class OtpConstants...
}
