using System;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// State of an online device dispatcher, with the error of its last refresh when the state is Error.
    /// </summary>
    public class OnlineDeviceDispatcherStatus
    {
        public OnlineDeviceDispatcherState State { get; set; }
        public Exception Error { get; set; }
    }
}
