/*
 * Holds a pre-start delay and a loop wait timeout as fields.
 */
using System;

namespace MelmeLin.Client.Components
{
    internal class WorkstationMonitorConfig
    {
        public TimeSpan WaitBeforeStartTimeout;
        public TimeSpan WaitTimeout;
    }
}
