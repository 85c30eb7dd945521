/*
 * Turns an underscore-joined applet name into display text. Each part is matched
 * case-insensitively against the supported applet types, which are loaded from TokenService on
 * first use and cached in a static field shared by all instances. The parts are then joined with "
 * + ".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using MelmeLin.CryptoCore;



namespace MelmeLin.Common.UI.Locale
{
    public class TALAppletNameLocalizer: IAppletNameLocalizer
    {
        private static object syncObject = new object();

        private static IAppletType[] appletTypes;
        public string LocaleName(string name)
        {
            // Double-checked locking: the outer test skips the lock once the list is cached. The
            // inner test stops a thread that waited on the lock from loading the list a second
            // time.
            if (appletTypes == null)
            {
                lock (syncObject)
                {
                    if (appletTypes == null)
                    {
                        var tokenService = new TokenService();
                        appletTypes = tokenService.GetSupportedApplets();
                    }
                }
            }
            // Empty parts are dropped, so "abc__XYZ" gives "abc" and "XYZ". A part that matches an
            // applet's Name shows that applet's DisplayName; any other part is kept as written.
            var types = name
                .Split(new[] {"_"}, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => new {Name = s, AppletType= appletTypes.FirstOrDefault(a => a.Name.Equals(s, StringComparison.InvariantCultureIgnoreCase))})
                .ToList();
            return string.Join(" + ", types
                .Select(t=> (t.AppletType==null)? t.Name: t.AppletType.DisplayName));
        }
    }
}
