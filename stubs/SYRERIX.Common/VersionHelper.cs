// Stand-in for SYRERIX.Common.VersionHelper (SYRERIX framework, not in the tree).
using System;

namespace SYRERIX.Common
{
    public static class VersionHelper
    {
        /// <summary>Returns "major.minor" of the version.</summary>
        public static string GetMajorMinor(Version v)
        {
            Helpers.CheckNull(v, "v");
            return v.ToString(2);
        }
    }
}
