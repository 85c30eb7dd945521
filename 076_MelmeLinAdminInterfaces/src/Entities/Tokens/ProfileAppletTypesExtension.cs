/*
 * Keeps only the profiles whose "AppletTypes" value lists exactly the applet names of a device or
 * an applet list. The value holds ';'-separated sets, each made of '_'-separated names. Both sides
 * are sorted, so order does not matter, but duplicate names count. For example, a value of "A_B;C"
 * matches applets named B and A, but not A alone.
 */
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    public static class ProfileAppletTypesExtension
    {
        public const string InitProfileAppletTypesKey = "AppletTypes";

        public static IEnumerable<Profile> InitProfiles(this IEnumerable<Profile> profiles, IPhysicalToken physicalToken)
        {
            // Sorting here matches the sorting of each set in FindByFilter, so SequenceEqual
            // compares sets regardless of order.
            var appletNames = physicalToken.Applets.Select(a => a.Name).OrderBy(a => a).ToList();
            return FindByFilter(profiles, appletNames);
        }

        public static IEnumerable<Profile> InitProfiles(this IEnumerable<Profile> profiles, IEnumerable<Entities.Applet> applets)
        {
            var appletNames = applets.Select(a => a.Name).OrderBy(a => a).ToList();
            return FindByFilter(profiles, appletNames);
        }

		private static IEnumerable<Profile> FindByFilter(this IEnumerable<Profile> profiles, List<string> appletNames)
        {
            var filtered = new List<Profile>();
            foreach (var profile in profiles)
            {
                string filter;
                // Profiles without the key, or with a blank value, are never returned.
                if (profile.TryGetProfileValue(InitProfileAppletTypesKey, out filter) && !string.IsNullOrWhiteSpace(filter))
                {
                    var appletSets = filter.Split(';');
                    foreach (var appletSet in appletSets)
                    {
                        // Split keeps empty pieces, so a trailing ';' adds a set of one empty name
                        // that matches no ordinary applet list.
                        var names = appletSet.Split('_').OrderBy(a => a);
                        if (appletNames.SequenceEqual(names))
                        {
                            filtered.Add(profile);
                            // Stops at the first matching set, so a profile is added at most once.
                            break;
                        }
                    }
                }
            }
            return filtered;
        }
    }
}
