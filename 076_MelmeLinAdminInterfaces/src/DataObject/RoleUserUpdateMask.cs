namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Values are sequential from zero: Link is 0, Unlink is 1 and LinkUnlink is 2.
    /// </summary>
    public enum RoleUserUpdateMask
    {
        Link = 0, 
        Unlink, 
        LinkUnlink,

        /// <summary>
        /// No mask given (the default of IBusinessLogic.UpdateRoleUsers).
        /// </summary>
        None
    }
}
