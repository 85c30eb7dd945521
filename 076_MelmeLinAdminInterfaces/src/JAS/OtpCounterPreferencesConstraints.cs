/*
 * Holds static lower and upper bounds for OTP counter preference values, used elsewhere for
 * validation; the sync start bounds exist both as UTC DateTimes and as seconds counted from
 * UnixZeroDateTime.
 */
using System;

namespace MelmeLin.Admin.Interfaces.JAS
{
    /// <summary>
    /// OtpCounterPreferences validation constraints.
    /// </summary>
    public struct OtpCounterPreferencesConstraints
    {
        /// <summary>
        /// This is the epoch for the seconds-based sync start values.
        /// </summary>
        public static readonly DateTime UnixZeroDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static readonly int MinAuthenticationWindow = 1;
        public static readonly int MaxAuthenticationWindow = 99999;
        public static readonly int MinSyncronizationWindow = 1;
        public static readonly int MaxSyncronizationWindow = 99999;
        public static readonly int MinPasswordInterval = 0;
        public static readonly int MaxPasswordInterval = 1000000;
        public static readonly DateTime MinSyncStartDateTime = UnixZeroDateTime;
        public static readonly DateTime MaxSyncStartDateTime = new DateTime(2070, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly long MinSyncStartTime = 0;
        /// <summary>
        /// Seconds between the two dates, computed once when the type is initialized;
        /// MaxSyncStartDateTime and UnixZeroDateTime must stay declared above it, because static
        /// initializers run in textual order.
        /// </summary>
        public static readonly long MaxSyncStartTime = Convert.ToInt64((MaxSyncStartDateTime - UnixZeroDateTime).TotalSeconds);
        public static readonly int MinBackwardSearchCount = 0;
        public static readonly int MaxBackwardSearchCount = 1000000;
        public static readonly int MinForwardSearchCount = 0;
        public static readonly int MaxForwardSearchCount = 1000000;

        public static readonly int MinAuthFailCount = 1;
        public static readonly int MaxAuthFailCount = 100;
    }
}
