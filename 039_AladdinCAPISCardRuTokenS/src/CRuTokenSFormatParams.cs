/*
 * Builds the fixed set of named parameters accepted when formatting a Rutoken S: the current and
 * new admin PIN, the user PIN, their length and retry settings, a change policy, a token label and
 * a repair-mode switch. Each entry is registered with Add in the constructor. Each one gives a
 * name, a value type, a textual preset or null, and a description. Integer presets are passed as
 * text through ToString.
 */
using Aladdin.Logging;
namespace Aladdin.CAPI.SCard.RuTokenS
{
    [PublicAspect("Debug")]
    public class CRuTokenSFormatParams : FormatParams
    {
        public CRuTokenSFormatParams()
        {
            // No preset is given here, because the description ties this value to tokens already
            // initialized with SO PIN authentication.
            Add(new AppletFormatParam(
                "currentSOPIN",
                AppletFormatParamType.String,
                null,
                null,
                "Current admin pin. Should be set, if token already initialized with PIN SO authentication type",
                1, 32
                ));
            Add(new AppletFormatParam(
                "changeUserPINPolicy",
                AppletFormatParamType.Int,
                3.ToString(),
                null,
                "Policy change flags",
                1, 3));
            Add(new AppletFormatParam(
                "soPIN",
                AppletFormatParamType.String,
                "87654321",
                null,
                "Admin pin",
                1, 32
                ));
            Add(new AppletFormatParam(
                "minAdminPinLen",
                AppletFormatParamType.Int,
                1.ToString(),
                null,
                "Min number of chars in admin pin",
                1, 1
                ));
            // The unsigned literal still ends up as the text "10", like the int presets.
            Add(new AppletFormatParam(
                "maxAdminRetryCount",
                AppletFormatParamType.Int,
                10u.ToString(),
                null,
                "Max admin pin retry count",
                0, 10
                ));
            Add(new AppletFormatParam(
                "userPIN",
                AppletFormatParamType.String,
                "12345678",
                null,
                "User pin",
                1, 32
                ));
            Add(new AppletFormatParam(
                "minUserPinLen",
                AppletFormatParamType.Int,
                1.ToString(),
                null,
                "Min number of chars in user pin",
                1, 1
                ));
            Add(new AppletFormatParam(
                "maxUserRetryCount",
                AppletFormatParamType.Int,
                10u.ToString(),
                null,
                "Max user pin retry count",
                0, 10
                ));
            Add(new AppletFormatParam(
                "label",
                AppletFormatParamType.String,
                "",
                null,
                "Token label",
                1, 32
                ));
            // Unlike the other entries, this one is added without the two trailing numbers, and
            // its preset is written directly as text.
            Add(new AppletFormatParam(
                "useRepairMode",
                AppletFormatParamType.Int,
                "0",
                null,
                "Repair mode"
                ));
        }
    }
}
