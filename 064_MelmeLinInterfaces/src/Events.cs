/*
 * Event name strings for crypto storage status, account system caching errors and applied security
 * protocols.
 */
namespace MelmeLin.Interfaces
{
    public class Events
    {
        public Events() { }

        /// <summary>
        /// Static fields rather than constants, so they can be reassigned at run time.
        /// </summary>
        public static string OnCryptoStorageStatusChanged =
            "MelmeLin.CryptographicManager.Events.OnCryptoStorageStatusChanged";

        public static string OnAccountSystemCachingError =
            "MelmeLin.AccountManager.Events.OnAccountSystemCachingError";

        public static string OnAccountSystemCachingNotMountedError =
            "MelmeLin.AccountManager.Events.OnAccountSystemCachingNotMountedError";

        public static string OnBusinessLogicSecurityProtocolApplied =
            "MelmeLin.BusinessLogic.Events.OnBusinessLogicSecurityProtocolApplied";
    }
}
