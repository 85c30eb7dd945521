/*
 * Extension methods that turn tokens in three shapes, IPhysicalToken, Token and ITokenEntity, into
 * display strings for a serial number and a label. Every method returns the localized
 * "unavailable" message when the token or its applet list is null or empty. Serials and most
 * labels come from the first applet, but the IPhysicalToken label is picked by a priority order of
 * applet IDs.
 */
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI
{
    public static class TokenExtensionMethods
    {
        /// <summary>
        /// A null applet maps to the unavailable message instead of throwing.
        /// </summary>
        private static string AppletSerial(this ITokenApplet Applet)
        {
            return Applet != null
                       ? Applet.SerialNumber
                       : Messages.TokenExtensionMethods_Unavailable;
        }

        private static string AppletLabel(this ITokenApplet Applet)
        {
            return Applet != null
                       ? Applet.Label
                       : Messages.TokenExtensionMethods_Unavailable;
        }

        /// <summary>
        /// Метод возвращает серийный номер (AppletSerial) первого апплета устройства
        /// </summary>
        public static string GetTokenSerial(this IPhysicalToken token)
        {
            if (token != null &&
                token.Applets != null &&
                token.Applets.Length > 0)
            {
                // IPhysicalToken exposes applets as an array, hence Length above; the helper
                // covers a null first element.
                return token.Applets.First().AppletSerial();
            }

            return Messages.TokenExtensionMethods_Unavailable;
        }

        public static string GetTokenLabel(this IPhysicalToken token)
        {
            if (token == null || token.Applets == null || token.Applets.Length == 0)
                return Messages.TokenExtensionMethods_Unavailable;

            // IDs are upper-cased, and so are the token's IDs below, because Intersect uses
            // case-sensitive default string equality.
            var appletRsaIds = new[]
            {
                "7F258209-7691-4B2C-A5E9-33CFCAE47023",
                "097FF50A-0335-4863-A81F-2E1C497EACF3",
                "4376D672-750E-4EE0-89C3-41EE2F58E296",
                "DDF0C439-B4DB-4FE3-A876-D62474FC2C7B",
                "8E4756BC-6878-4595-9A0A-FA068EBFF56E",
            }.Select(a => a.ToUpper());

            var existAppletIds = token.Applets.Select(a => a.AppletId.ToUpper());
            // Intersect yields matches in the order of the token's own applets, so with applets
            // [X, B, A] where A and B are listed, B wins.
            var rsaIntersect = existAppletIds.Intersect(appletRsaIds).FirstOrDefault();


            if (rsaIntersect != null)
                return token.Applets.First(a => string.Equals(rsaIntersect, a.AppletId, System.StringComparison.InvariantCultureIgnoreCase)).AppletLabel();

            // Second priority: the applet with this ID, checked only when no listed ID matched.
            var runaLoader =
                token.Applets.FirstOrDefault(
                    a =>
                    string
                        .Equals(a.AppletId, "DBBF8885-DBD3-416E-A112-39108869BF0E",
                                          System.StringComparison.InvariantCultureIgnoreCase));

            if (runaLoader != null)
                return runaLoader.AppletLabel();

            // Third priority: this ID, checked only after the two earlier steps found nothing.
            var runaLoaderBio =
                token.Applets.FirstOrDefault(
                    a =>
                    string
                        .Equals(a.AppletId, "68AC9EA6-C32E-4654-9AD0-751863B3D56B",
                                          System.StringComparison.InvariantCultureIgnoreCase));

            if (runaLoaderBio != null)
                return runaLoaderBio.AppletLabel();

            // The list is known to be non-empty here, so this step returns unavailable only when
            // the first element itself is null.
            var randomToken = token.Applets.FirstOrDefault();
            if (randomToken != null)
                return randomToken.AppletLabel();

            return Messages.TokenExtensionMethods_Unavailable;
        }

        /// <summary>
        /// Метод возвращает серийный номер (AppletSerial) первого апплета устройства
        /// </summary>
        public static string GetTokenSerial(this Token token)
        {
            if (token != null &&
                token.Applets != null &&
                token.Applets.Count > 0)
            {
                // Unlike the IPhysicalToken overload, SerialNumber is read directly without a
                // null-applet guard.
                return token.Applets.First().SerialNumber;
            }

            return Messages.TokenExtensionMethods_Unavailable;
        }

        public static string GetTokenLabel(this ITokenEntity tokenEntity)
        {
            // Any ITokenEntity that isn't a Token yields the unavailable message.
            var token = tokenEntity as Token;
            if (token != null &&
                token.Applets != null &&
                token.Applets.Count > 0)
            {
                return token.Applets.First().Label;
            }

            return Messages.TokenExtensionMethods_Unavailable;
        }

        public static string GetTokenSerial(this ITokenEntity tokenEntity)
        {
            var token = tokenEntity as Token;
            if (token != null &&
                token.Applets != null &&
                token.Applets.Count > 0)
            {
                return token.Applets.First().SerialNumber;
            }

            return Messages.TokenExtensionMethods_Unavailable;
        }

        /// <summary>
        /// Always uses the first applet, with none of the ID priority of the IPhysicalToken
        /// overload.
        /// </summary>
        public static string GetTokenLabel(this Token token)
        {
            if (token != null &&
                token.Applets != null &&
                token.Applets.Count > 0)
            {
                return token.Applets.First().Label;
            }

            return Messages.TokenExtensionMethods_Unavailable;
        }
    }
}
