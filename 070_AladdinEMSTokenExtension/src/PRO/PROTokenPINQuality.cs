/*
 * Builds PIN quality rules from a profile. Alpha and Max are always null, and Min comes from
 * pinLen. The Number, Lower, Upper, Special and Repeated settings are read only when mixChars is
 * false, and AsciiOnly is always false. The private helper decodes each class setting from a
 * stored code into a nullable count.
 */
using SYRERIX.Common.Passwords;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.TokenExtension.PRO
{
    public class PROTokenPINQuality : IPINQualityValidatorExtension
    {
        public bool ValidatePIN()
        {
            return true;
        }

        public PasswordQuality GetPINQuality(Profile initProfile)
        {
            PasswordQuality passwordQuality = new PasswordQuality
                                                  {
                                                      Alpha = null,
                                                      Max = null
                                                  };

            int pinLen = initProfile.GetProfileValue<int>("pinLen");

            // A non-positive length such as 0 or -1 gives a null Min, while 6 gives 6.
            passwordQuality.Min = pinLen <= 0 ? (int?)null : pinLen;

            // When mixChars is true, the class settings and Repeated keep their PasswordQuality
            // defaults.
            if (initProfile.GetProfileValue<bool>("mixChars") == false)
            {
                passwordQuality.Number = GetProfileValue(initProfile, "numbers");
                passwordQuality.Lower = GetProfileValue(initProfile, "lower");
                passwordQuality.Upper = GetProfileValue(initProfile, "upper");
                passwordQuality.Special = GetProfileValue(initProfile, "special");
                // Repeated bypasses the helper, so its raw profile value is used without decoding.
                passwordQuality.Repeated = initProfile.GetProfileValue<int>("repeated");
            }

            passwordQuality.AsciiOnly = false;

            return passwordQuality;
        }

        /// <summary>
        /// Shifts the stored code down by one: 1 becomes 0 and 2 becomes 1. A 0, or any other value
        /// such as 3 or -1, becomes null.
        /// </summary>
        private static int? GetProfileValue(Profile initProfile, string propertyCode)
        {
            switch (initProfile.GetProfileValue<int>(propertyCode))
            {
                case 0:
                    return null;
                case 1:
                    return 0;
                case 2:
                    return 1;
                default:
                    return null;
            }
        }
    }
}
