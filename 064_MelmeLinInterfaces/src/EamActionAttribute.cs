using System;
using MelmeLin.Admin.Interfaces.Action;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Marks a server operation with the admin actions that a caller needs for it.
    /// The server that reads these marks is not in the tree.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class EamActionAttribute : Attribute
    {
        /// <summary>
        /// Action codes (<see cref="Constants.Actions.V2"/>), several joined with "|".
        /// </summary>
        public String AdminAction { get; set; }

        /// <summary>
        /// How the codes of <see cref="AdminAction"/> are checked.
        /// </summary>
        public MethodSecurityMode MethodSecurityMode { get; set; }

        public bool SkipUserCheck { get; set; }
    }
}
