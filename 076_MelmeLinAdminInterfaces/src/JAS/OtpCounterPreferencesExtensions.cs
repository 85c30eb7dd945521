using System;

namespace MelmeLin.Admin.Interfaces.JAS
{
    /// <summary>
    /// OtpCounterPreferences extension methods.
    /// </summary>
    public static class OtpCounterPreferencesExtensions
    {
        /// <summary>
        /// Converts a DateTime to a long UNIX timestamp.
        /// </summary>
        public static long AsSeconds(this DateTime dateTime)
        {
            // Fractional seconds are rounded by Convert.ToInt64, to even on .5. Kind is ignored in
            // the subtraction, so a Local value is treated as if it were UTC. Dates before 1970
            // give negative values.
            return Convert.ToInt64((dateTime - OtpCounterPreferencesConstraints.UnixZeroDateTime).TotalSeconds);
        }

        /// <summary>
        /// Converts a long UNIX timestamp to a DateTime.
        /// </summary>
        public static DateTime AsDateTime(this long seconds)
        {
            // The result always has Kind Utc, e.g. 86400 gives 1970-01-02 00:00 UTC.
            return OtpCounterPreferencesConstraints.UnixZeroDateTime.AddSeconds(seconds);
        }

        /// <summary>
        /// Copies the properties of the preferences copy to this preferences object.
        /// </summary>
        public static void CopyProperties(this OtpCounterPreferences destinationPreferences, OtpCounterPreferences copiedPreferences)
        {
            // Only these eight values are copied. The Update* flags, SyncStartDateTime and
            // ExtensionData are left as they were. Neither argument may be null.
            destinationPreferences.AuthenticationMode = copiedPreferences.AuthenticationMode;
            destinationPreferences.MaxAuthFailCount = copiedPreferences.MaxAuthFailCount;
            destinationPreferences.AuthenticationWindow = copiedPreferences.AuthenticationWindow;
            destinationPreferences.SynchronizationWindow = copiedPreferences.SynchronizationWindow;
            destinationPreferences.PasswordInterval = copiedPreferences.PasswordInterval;
            destinationPreferences.SyncStartTime = copiedPreferences.SyncStartTime;

            destinationPreferences.BackwardSearchCount = copiedPreferences.BackwardSearchCount;
            destinationPreferences.ForwardSearchCount = copiedPreferences.ForwardSearchCount;
        }
    }
}
