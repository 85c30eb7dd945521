/*
 * Format parameters for the DataStore applet: four string entries whose names are the keys that
 * AppletFormatDataStore.Execute reads. Each entry has a default, a mask, a description and an
 * allowed length range. Every PIN allows 6 to 32 characters, and the label allows 1 to 32.
 */
using System;

using Aladdin.CAPI;


namespace Aladdin.CAPI.SCard.DataStore
{
    [System.Reflection.DefaultMember("Item")]
    public class FormatParamsDataStore : FormatParams
    {
        public FormatParamsDataStore()
            : base()
        {
            {
                String description = "Current admin pin. Should be set, if token already initialized with PIN SO authentication type";
                // This entry has no default, so Execute falls back to the new SO PIN unless the
                // caller fills it in.
                String sDefaultPin = null;
                String pinMask = null;

                AppletFormatParam formatParam =
                    new AppletFormatParam("currentSOPIN", AppletFormatParamType.String, sDefaultPin, pinMask, description, 6, 32);

                this.Add(formatParam);
            }
            {
                String description = "";
                // The SO PIN and user PIN entries both come preset with the same default value.
                String sDefaultPin = "1234567890";
                String pinMask = null;

                AppletFormatParam formatParam =
                    new AppletFormatParam("soPIN", AppletFormatParamType.String, sDefaultPin, pinMask, description, 6, 32);

                this.Add(formatParam);
            }
            {
                String description = "";
                String sDefaultPin = "1234567890";
                String pinMask = null;

                AppletFormatParam formatParam =
                    new AppletFormatParam("userPIN", AppletFormatParamType.String, sDefaultPin, pinMask, description, 6, 32);

                this.Add(formatParam);
            }
            {
                // One empty string serves as the label's default value, its mask and its
                // description.
                String label = "";
                String defaultValue = label;
                String pinMask = label;

                AppletFormatParam formatParam =
                    new AppletFormatParam("label", AppletFormatParamType.String, defaultValue, pinMask, label, 1, 32);

                this.Add(formatParam);
            }           
        }
    }
}
