// Stand-in for the SYRERIX.Common.Host power-event types (SYRERIX framework, not in the tree): what the
// host tells a service about power changes, and how a service may react.
namespace SYRERIX.Common.Host
{
    /// <summary>How the service resumes after the computer wakes up.</summary>
    public enum EPowerResumeType
    {
        eprtCritical,
        eprtAutomatic,
        eprtSuspended
    }

    /// <summary>What the service does on a power event.</summary>
    public enum EOnPowerEventBehaviour
    {
        epebContinue,
        epebSuspend
    }

    /// <summary>Implemented by a hosted component that reacts to power events.</summary>
    public interface IPowerEventHandler
    {
        void OnBatteryLow();
        void OnBattery();
        void OnAC();
        bool IsSuspendEnabled();
        void OnResume(EPowerResumeType type);
        void OnSuspend();
        void OnSuspendDenied();
    }
}
