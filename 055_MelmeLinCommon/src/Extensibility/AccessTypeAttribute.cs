using System;

namespace MelmeLin.Common.Extensibility
{
    /// <summary>
    ///     Allow restricting access to method based on interface, thws Type parameter
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class AccessTypeAttribute : Attribute
    {
        /// <summary>
        /// Applies to any target, may repeat, and is inherited by default.
        /// </summary>
        public AccessTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }
}
