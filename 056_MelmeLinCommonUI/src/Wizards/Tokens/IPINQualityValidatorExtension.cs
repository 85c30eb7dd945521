/*
 * Checks whether a PIN is acceptable and rates its quality against an initialization Profile.
 */
using SYRERIX.Common.Passwords;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public interface IPINQualityValidatorExtension
    {
        bool ValidatePIN();

        PasswordQuality GetPINQuality(Profile initProfile);
    }
}
