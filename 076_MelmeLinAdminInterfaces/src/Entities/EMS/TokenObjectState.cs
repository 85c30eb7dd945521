using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// State values are persisted. New states take the next free number and existing ones never
    /// shift.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenObjectState
    {
        Unknown = 0,
        Legacy = 1,
        Initial = 2,
        PreCreated = 3,
        Created = 4,
        Revoked = 5,
        Normal = 6,
        PreRenewed = 7,
        Renewed = 8,
        Blocked = 9,

        /// <summary>
        /// Values 10 to 17 are in-progress or pending states that lie between the settled states
        /// above.
        /// </summary>
        Blocking = 10,
        Unblocking = 11,
        Creating = 12,
        Importing = 13,
        Revoking = 14,
        Renewing = 15,
        NeedRenewal = 16,
        NeedRevoke = 17,
        Reserved = 18,

        // State for certificate managed by external system
        External = 19,

        // State for reserved certificates
        ReservedBlocked = 20,
        ReservedRevoked = 21,

        // State for objects that were soft deleted
        Deleted = 22,
    }
}
