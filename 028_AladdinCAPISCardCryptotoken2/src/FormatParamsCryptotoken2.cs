/*
 * Declares every named parameter that FormatCyptotoken2.Execute reads, each with a type, a default
 * value, a description and, on some entries, two trailing numbers. Execute looks each key up by
 * this exact string, so renaming one here breaks the format step.
 */
using System;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    public class FormatParamsCryptotoken2 : FormatParams
    {
        public FormatParamsCryptotoken2()
        {
            // Execute logs in as SO with this value and passes it to InitToken, so it must match
            // the SO PIN already on the token.
            this.Add(new AppletFormatParam("currentSOPIN", AppletFormatParamType.String, "00000000000000000000000000000000", null, "Current admin pin. Should be set, if token already initialized with PIN SO authentication type", 0, 32));
            // Becomes the new SO PIN; the user PIN and PUK steps log in with it.
            this.Add(new AppletFormatParam("soPIN", AppletFormatParamType.String, "00000000000000000000000000000000", null, "Admin pin", 0, 32));
            this.Add(new AppletFormatParam("soPUK", AppletFormatParamType.String, "00000000000000000000000000000000", null, "PUK", 6, 32));
            this.Add(new AppletFormatParam("initPUK", AppletFormatParamType.Boolean, "false", null, "Whether to Set user pin"));
            // Used both to initialize the user PIN and to log in as user before the signature PIN
            // is set.
            this.Add(new AppletFormatParam("userPIN", AppletFormatParamType.String, "1234567890", null, "User pin", 4, 16));
            this.Add(new AppletFormatParam("initUserPIN", AppletFormatParamType.Boolean, "false", null, "Whether to Set user pin"));
            this.Add(new AppletFormatParam("dsPIN", AppletFormatParamType.String, "1234567890", null, "Digital signature PIN", 4, 16));
            // Setting this to true while initUserPIN is false makes Execute fail with an argument
            // error reported through the callback.
            this.Add(new AppletFormatParam("initDSPIN", AppletFormatParamType.Boolean, "false", null, "Whether to Set digital signature PIN"));
            // When false, Execute ignores every policy parameter added below.
            this.Add(new AppletFormatParam("setComplexity", AppletFormatParamType.Boolean, "false", null, "Whether to set complexity (or advanced) params. User and digital sign pin should conform to complexity rules, or initialization fill fail."));
            //Правила для пользовательского PIN, если требуется
            this.Add(new AppletFormatParam("userMustChange", AppletFormatParamType.Boolean, "false", null, "User must change PIN"));
            this.Add(new AppletFormatParam("userMustChangeDSPIN", AppletFormatParamType.Boolean, "false", null, "User must change digital sign PIN"));
            // Execute subtracts 6 from this value, so the default 6 gives a policy length addition
            // of 0.
            this.Add(new AppletFormatParam("pinLen", AppletFormatParamType.Int, "6", null, "Minimal user pin length", 6, 13));
            this.Add(new AppletFormatParam("dsPinLen", AppletFormatParamType.Int, "6", null, "Minimal digital signature PIN length", 6, 13));
            this.Add(new AppletFormatParam("numbers", AppletFormatParamType.Boolean, "false", null, "Number chars"));
            this.Add(new AppletFormatParam("numbersDSPIN", AppletFormatParamType.Boolean, "false", null, "Number chars"));
            this.Add(new AppletFormatParam("special", AppletFormatParamType.Boolean, "false", null, "Special chars"));
            this.Add(new AppletFormatParam("specialDSPIN", AppletFormatParamType.Boolean, "false", null, "Special chars"));
            this.Add(new AppletFormatParam("lower", AppletFormatParamType.Boolean, "false", null, "Lower case chars"));
            this.Add(new AppletFormatParam("lowerDSPIN", AppletFormatParamType.Boolean, "false", null, "Lower case chars"));
            this.Add(new AppletFormatParam("upper", AppletFormatParamType.Boolean, "false", null, "Upper case chars"));
            this.Add(new AppletFormatParam("upperDSPIN", AppletFormatParamType.Boolean, "false", null, "Upper case chars"));
            // Passed to InitToken as the token label.
            this.Add(new AppletFormatParam("label", AppletFormatParamType.String, "JaCarta GOST", null, "Token label (32 chars max)", 1, 32));
        }
    }
}
