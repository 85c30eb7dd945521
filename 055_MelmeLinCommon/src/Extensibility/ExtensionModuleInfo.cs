using System;
using System.Collections.Generic;

namespace MelmeLin.Common.Extensibility
{
    /// <summary>
    ///     An assembly found in the extensions folder: file, version information and the
    ///     registrars it holds. It crosses from the loader's domain, so it is serializable.
    /// </summary>
    [Serializable]
    public class ExtensionModuleInfo
    {
        public string File { get; set; }
        public string Path { get; set; }
        public string FullName { get; set; }
        public Version Version { get; set; }
        public string Vendor { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }

        /// <summary>
        ///     Full names of the IExtensionRegistrar types in the module
        /// </summary>
        public List<string> Registrars { get; set; }
    }

    /// <summary>
    ///     The same module is the same file in the same folder
    /// </summary>
    public class ExtensionModuleInfoComparer : IEqualityComparer<ExtensionModuleInfo>
    {
        public bool Equals(ExtensionModuleInfo x, ExtensionModuleInfo y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return string.Equals(x.Path, y.Path, StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.File, y.File, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(ExtensionModuleInfo obj)
        {
            return ((obj.Path ?? "") + "|" + obj.File).ToUpperInvariant().GetHashCode();
        }
    }
}
