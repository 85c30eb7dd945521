/*
 * Builds PIN quality rules from an initialization profile. The length limits are always copied as
 * read. The per-character-class minimums are read only when the profile sets complexity, and
 * ASCII-only is always on. A private helper turns a zero class minimum into null.
 */
using SYRERIX.Common.Passwords;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.TokenExtension.LASER
{
    public class LaserTokenPINQuality : IPINQualityValidatorExtension
    {
        public bool ValidatePIN()
        {
            return true;
        }

        public PasswordQuality GetPINQuality(Profile initProfile)
        {
            PasswordQuality passwordQuality = new PasswordQuality();

            passwordQuality.Min = initProfile.GetProfileValue<int>("minChars");
            passwordQuality.Max = initProfile.GetProfileValue<int>("maxChars");

            // When setComplexity is false, Alpha through Repeated keep whatever defaults
            // PasswordQuality gives them.
            if (initProfile.GetProfileValue<bool>("setComplexity") == true)
            {
                passwordQuality.Alpha = GetProfileValue(initProfile, "minAlphaBetic");
                passwordQuality.Number = GetProfileValue(initProfile, "minNum");
                passwordQuality.Lower = GetProfileValue(initProfile, "minLower");
                passwordQuality.Upper = GetProfileValue(initProfile, "minUpper");
                passwordQuality.Special = GetProfileValue(initProfile, "minNonAlphaNumeric");
                // Repeated is read directly rather than through the helper, so a stored 0 stays 0
                // instead of becoming null.
                passwordQuality.Repeated = initProfile.GetProfileValue<int>("occurrence");
            }

            passwordQuality.AsciiOnly = true;

            return passwordQuality;
        }

        /// <summary>
        /// Treats zero as "not set": minNum 0 yields null, while minNum 2 yields 2.
        /// </summary>
        private static int? GetProfileValue(Profile initProfile, string propertyCode)
        {
            int profileValue = initProfile.GetProfileValue<int>(propertyCode);
            if (profileValue == 0)
                return null;

            return profileValue;
        }
    }
}
