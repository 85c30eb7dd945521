/*
 * Read-write log retention settings: an integer active period, a transaction timeout as a
 * TimeSpan, an integer command timeout, and a rotation date.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public interface ILogRetentionPolicy
    {
        int ActivePeriod { get; set; }
        TimeSpan MaxTransactionTimeout { get; set; }
        int MaxCommandTimeout { get; set; }
        DateTime RotationDate { get; set; }
    }
}
