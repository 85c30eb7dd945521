/*
 * Reports whether a wrapped token has a locked DS-PIN on any of its applets, using the status
 * stored on each TokenApplet.
 */
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Common.Tokens;

// ReSharper disable CheckNamespace

namespace MelmeLin.CryptoCore.Model
// ReSharper restore CheckNamespace
{
    public static class PhysicalTokenExt
    {
        public static bool DsPinIsLocked(this PhysicalTokenWrapper tokenApplet)
        {
            if (null == tokenApplet.PhysicalToken)
                return false;

            // A missing token, or a null or empty applet list, counts as not locked.
            if (null == tokenApplet.PhysicalToken.Applets || !tokenApplet.PhysicalToken.Applets.Any())
                return false;

            return tokenApplet.PhysicalToken.Applets.Any(a =>
            {
                // A null status, as for an applet that is not a TokenApplet, counts as unlocked.
                var status = a.GetDsPinStatus();
                return null != status && status.IsLocked;
            });
        }
    }
}
