namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// Values are passed as plain integers to older SOAP services, so they must never be
    /// renumbered.
    /// </summary>
    public enum TokenObjectRevokeReason
    {
        // You may need to do '(int)TokenObjectRevokeReason.XXXX' for old SOAP services

        TokenRevocation = 1, // PurgeToken with revoke certificates
        TokenReplacement = 2, // PurgeToken with block certificates
        CaseOfSync = 3,
        /// <summary>
        /// ExternalSystem shares its service path with CaseOfSync but keeps a separate code.
        /// </summary>
        ExternalSystem = 4, // Needed for Provider SOAP service, most likely is TokenObjectRevokeReason.CaseOfSync but uses the same SOAP, so it is still possible to use this code

        // Codes above are external-only and not shown in the GUI
        ObjectDeletionByAdmin = 5, // User or token deletion with certificate revocation, set non-null TokenItem.DeletedDate along with this code
        ObjectRevocationByAdmin = 6, // User or token revocation with certificate revocation
    }
}
