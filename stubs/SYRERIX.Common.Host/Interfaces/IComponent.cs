// Stand-in for the SYRERIX.Common.Host.Interfaces component contracts (SYRERIX framework, not in the
// tree): a hosted component with its life cycle, its events and its configuration.
namespace SYRERIX.Common.Host.Interfaces
{
    public interface IComponent
    {
        string Name { get; }
        EComponentStatus Status { get; }
        void Initialize();
        void Start();
        void Stop();
        void Pause();
        void Continue();
        void Shutdown();
    }

    public interface IComponentWithEvents : IComponent
    {
        /// <summary>Names of the events the component fires.</summary>
        string[] Events { get; }

        /// <summary>Reports an error of the component.</summary>
        void FireError(System.Exception error);
    }

    public interface IComponentConfig
    {
        /// <summary>Name of the component the settings belong to.</summary>
        string Name { get; }
    }

    /// <summary>Where an event is reported.</summary>
    public enum EEventType
    {
        etService,
        etLog
    }

    /// <summary>Names of the service events.</summary>
    public static class Events
    {
        public const string OnStarting = "OnStarting";
        public const string OnStarted = "OnStarted";
        public const string OnStopping = "OnStopping";
        public const string OnStopped = "OnStopped";
        public const string OnPausing = "OnPausing";
        public const string OnPaused = "OnPaused";
        public const string OnContinuing = "OnContinuing";
        public const string OnContinued = "OnContinued";
        public const string OnBattery = "OnBattery";
        public const string OnAC = "OnAC";
        public const string OnBatteryLow = "OnBatteryLow";
        public const string OnQuerySuspendDenied = "OnQuerySuspendDenied";
        public const string OnResumeAutomatic = "OnResumeAutomatic";
        public const string OnResumeCritical = "OnResumeCritical";
        public const string OnSuspend = "OnSuspend";
    }
}
