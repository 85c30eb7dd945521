/*
 * Converts an authenticator PIN policy into a PasswordQuality rule set, raising a base minimum of
 * six by the policy's length addition and requiring one character of each enabled class.
 */
using SYRERIX.Common.Passwords;

using MelmeLin.CryptoCore.Model;

namespace MelmeLin.Common.UI
{
    public static class AuthenticatorPolicyExtensions
    {
        public static PasswordQuality GetPINQuality(this AuthenticatorPolicy pinPolicy)
        {
            if (pinPolicy == null)
            {
                // A missing policy yields no quality rules rather than defaults.
                return null;
            }

            // For example, a MinLengthAddition of 2 gives Min 8, with Max fixed at 32; disabled
            // character classes become null, not zero.
            return new PasswordQuality
            {
                Alpha = null,
                Max = 32,
                Min = 6 + (int)pinPolicy.MinLengthAddition,
                Number = pinPolicy.UseDigits ? 1 : (int?)null,
                Lower = pinPolicy.UseLowerCaseLetters ? 1 : (int?)null,
                Upper = pinPolicy.UseUpperCaseLetters ? 1 : (int?)null,
                Special = pinPolicy.UseSpecial ? 1 : (int?)null,
                AsciiOnly = false
            };
        }
    }
}
