using System;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    /// <summary>
    /// Change log rotation arguments.
    /// </summary>
    public class LogRotationEventArgs : EventArgs
    {
        /// <summary>
        /// Target of log rotation
        /// </summary>
        public ILogRotationTarget Target;

        /// <summary>
        /// Optional exception on error;
        /// </summary>
        public Exception Exception;

        /// <summary>
        /// Log rotation policy target.
        /// </summary>
        public int N;

        /// <summary>
        /// Active logs period. Measured in months for FULL_AND_ACTIVE_LOGS and in days for TARGET_N_DAYS.
        /// </summary>
        public int ActivePeriod;

        /// <summary>
        /// Last deleted partition boundary. This value is 0 if nothing was deleted or log rotation failed.
        /// </summary>
        public string DeletedBoundary;

        /// <summary>
        /// New last partition boundary.
        /// </summary>
        public string NewBoundary;

        /// <summary>
        /// Deleted records count.
        /// </summary>
        public int DeletedRecordCount;
    }
}
