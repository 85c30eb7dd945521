/*
 * Holds update monitor wait durations and whether timeouts trigger update checks.
 */
using System;

namespace MelmeLin.Client.Components
{
    internal class UpdateMonitorConfig
    {
        public TimeSpan WaitBeforeStartTimeout;
        public TimeSpan WaitTimeout;
        public bool CheckUpdatesOnWaitTimeout;
    }
}
