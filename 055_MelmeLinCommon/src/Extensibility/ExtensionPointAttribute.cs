using System;

namespace MelmeLin.Common.Extensibility
{
    /// <summary>
    ///     Contains interface name and extension mode
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ExtensionPointAttribute : Attribute
    {
        /// <summary>
        ///     Name of the interface
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A class can carry several of these. Derived classes do not inherit them.
        /// </summary>
        public ExtensionPointAttribute(string name)
        {
            Name = name;
        }
    }
}
