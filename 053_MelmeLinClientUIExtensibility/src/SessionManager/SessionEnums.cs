/*
 * Lists why a session was opened, the outcome of a session action, and a session's lifecycle
 * states.
 */
namespace MelmeLin.Client.UI.Extensibility.SessionManager
{
    public enum EOpenSessionReason
    {
        ByUser,
        ByDeviceConnected,
        ByAppStart,
        BySwitchOnline,
        ByResume
    }

    public enum ESessionAction
    {
        Opened,
        OpenFailed,
        Closed
    }

    public enum ESessionState
    {
        Opeinig,
        Opened,
        Closing,
        Closed
    }
}
