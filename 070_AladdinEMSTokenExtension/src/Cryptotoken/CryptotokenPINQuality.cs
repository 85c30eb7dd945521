/*
 * Implements the PIN quality extension with ValidatePIN returning false and GetPINQuality
 * returning null for any profile.
 */
using SYRERIX.Common.Passwords;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.TokenExtension.Cryptotoken
{
    public class CryptotokenPINQuality : IPINQualityValidatorExtension
    {
        public bool ValidatePIN()
        {
            return false;
        }

        public PasswordQuality GetPINQuality(Profile initProfile)
        {
            return null;
        }
    }
}
