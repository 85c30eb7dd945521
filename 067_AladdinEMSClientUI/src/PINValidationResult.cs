/*
 * Lists the four outcomes a PIN check can report.
 */
using MelmeLin.Common.Localization;

namespace Aladdin.EMS.Client.UI
{
    public enum PINValidationResult
    {
        Valid,

        Invalid,

        TokenLocked,

        UnknownError
    }
}
