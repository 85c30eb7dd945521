namespace MelmeLin.Admin.Interfaces.Action
{
    /// <summary>
    /// How the admin actions named on a server operation (MelmeLin.Interfaces.EamActionAttribute) are checked.
    /// </summary>
    public enum MethodSecurityMode
    {
        /// <summary>
        /// No action is checked.
        /// </summary>
        None,

        /// <summary>
        /// The caller holds at least one of the actions.
        /// </summary>
        AtLeastOne
    }
}
