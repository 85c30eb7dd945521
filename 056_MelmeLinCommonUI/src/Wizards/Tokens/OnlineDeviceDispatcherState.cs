/*
 * Dispatcher lifecycle states: not yet initialized, refreshing, failed, or idle.
 */
namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public enum OnlineDeviceDispatcherState
    {
        NotInitialized,
        Refreshing,
        Error,
        Idle,
    }
}
