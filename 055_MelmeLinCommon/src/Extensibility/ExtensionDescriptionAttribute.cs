using System;
using System.Collections.Generic;

namespace MelmeLin.Common.Extensibility
{
    /// <summary>
    ///     Describes an extension class: its name, the extension point it serves and its version
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExtensionDescriptionAttribute : Attribute
    {
        public ExtensionDescriptionAttribute(string name, string extensionPoint, string version)
        {
            Name = name;
            ExtensionPoint = extensionPoint;
            Version = version;
        }

        public string Name { get; set; }

        public string ExtensionPoint { get; set; }

        /// <summary>
        /// Empty means the version of the assembly that holds the extension.
        /// </summary>
        public string Version { get; set; }
    }

    /// <summary>
    ///     Two descriptions are the same extension when name, extension point and version match
    /// </summary>
    public class ExtensionDescriptionComparer : IEqualityComparer<ExtensionDescriptionAttribute>
    {
        public bool Equals(ExtensionDescriptionAttribute x, ExtensionDescriptionAttribute y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.Name == y.Name && x.ExtensionPoint == y.ExtensionPoint && x.Version == y.Version;
        }

        public int GetHashCode(ExtensionDescriptionAttribute obj)
        {
            return ((obj.Name ?? "") + "|" + obj.ExtensionPoint + "|" + obj.Version).GetHashCode();
        }
    }
}
