/*
 * Decides whether a set of applets is allowed by a profile's enrollment settings.
 */
using System.Linq;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    public static class EnrollAppletTypesCollectionHelper
    {
        public static bool CheckProfileAppletTypes(Profile profile, Applet[] applets)
        {
            var enrollSettingsMode = profile.GetProfileValue<int>("EnrollSettingsMode");
            // Mode 0 puts no restriction on applet types, so any applets pass.
            if (enrollSettingsMode == 0)
            {
                return true;
            }

            var appletTypesMode = (Entities.Tokens.EnrollSettingsMode) enrollSettingsMode;
            // Only Extended mode is checked against a list. Any other non-zero mode, a blank
            // AppletTypesInfo or a null parse result all return false.
            if (appletTypesMode == Entities.Tokens.EnrollSettingsMode.Extended)
            {
                var applletTypesInfo = profile.GetProfileValue<string>("AppletTypesInfo");
                if (!string.IsNullOrWhiteSpace(applletTypesInfo))
                {
                    var enrollAppletTypesCollection = EnrollAppletTypesCollection.FromXml(applletTypesInfo);
                    if (enrollAppletTypesCollection != null)
                    {
                        // One matching entry in the parsed collection is enough to accept the
                        // applets.
                        return enrollAppletTypesCollection.Any(item => item.AppletsEqual(applets));
                    }
                }
            }

            return false;
        }
    }
}
