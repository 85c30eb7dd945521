// Stand-in for SYRERIX.Common.Host.HostService (SYRERIX framework, not in the tree): runs a service
// component either as a Windows service named "<ServiceName>_<InstanceName>" or, in debug mode and
// on systems without the Windows service manager, as a console process that runs until Ctrl+C.
// Arguments: instance=<name> debug=<false|true>.
using System;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using log4net;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host
{
    public class HostService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(HostService).Name);

        public string Caption { get; set; }
        public string Copyright { get; set; }
        public string Usage { get; set; }
        public string ServiceName { get; set; }
        public string InstanceName { get; set; }

        /// <summary>Runs as a console process.</summary>
        public bool Debug { get; set; }

        /// <summary>The service component (a compound component) that the host runs.</summary>
        public IComponent Component { get; set; }

        /// <summary>Reads instance=&lt;name&gt; and debug=&lt;false|true&gt;; anything else prints the usage.</summary>
        public void ParseArgs(string[] args)
        {
            if (args == null)
                return;
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                string name = (eq < 0 ? arg : arg.Substring(0, eq)).Trim().TrimStart('-', '/').ToLowerInvariant();
                string value = eq < 0 ? string.Empty : arg.Substring(eq + 1).Trim();
                bool debug;
                if (name == "instance" && value.Length > 0)
                    InstanceName = value;
                else if (name == "debug" && bool.TryParse(value, out debug))
                    Debug = debug;
                else
                    Console.WriteLine(Usage);
            }
        }

        /// <summary>The name of the service instance in the service manager.</summary>
        public string FullServiceName
        {
            get { return string.IsNullOrEmpty(InstanceName) ? ServiceName : ServiceName + "_" + InstanceName; }
        }

        /// <summary>Runs the component until the service or the console process is stopped.</summary>
        public void Run()
        {
            Helpers.CheckNull(Component, "Component");
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            if (!Debug && windows && !Environment.UserInteractive)
                ServiceBase.Run(new HostedService(this));
            else
                RunConsole();
        }

        private void RunConsole()
        {
            if (!string.IsNullOrEmpty(Caption))
                Console.WriteLine(Caption);
            if (!string.IsNullOrEmpty(Copyright))
                Console.WriteLine(Copyright);

            ManualResetEvent stop = new ManualResetEvent(false);
            ConsoleCancelEventHandler cancel = delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                stop.Set();
            };
            Console.CancelKeyPress += cancel;
            try
            {
                Log.InfoFormat("Starting {0} as a console process", FullServiceName);
                Component.Initialize();
                Console.WriteLine("Running. Press Ctrl+C to stop.");
                if (!WaitForUnixSignal())
                    stop.WaitOne();
                Log.InfoFormat("Stopping {0}", FullServiceName);
            }
            finally
            {
                Console.CancelKeyPress -= cancel;
                Component.Shutdown();
            }
        }

        /// <summary>
        /// Under Mono on Unix, waits for SIGINT or SIGTERM through Mono.Posix (Console.CancelKeyPress
        /// is not raised there when the process has no terminal). False when Mono.Posix is not at hand.
        /// </summary>
        private static bool WaitForUnixSignal()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX)
                return false;
            const string posix = ", Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";
            Type signalType = Type.GetType("Mono.Unix.UnixSignal" + posix, false);
            Type signumType = Type.GetType("Mono.Unix.Native.Signum" + posix, false);
            if (signalType == null || signumType == null)
                return false;
            Array signals = Array.CreateInstance(signalType, 2);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGINT")), 0);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGTERM")), 1);
            signalType.GetMethod("WaitAny", new Type[] { signals.GetType() }).Invoke(null, new object[] { signals });
            foreach (IDisposable signal in signals)
                signal.Dispose();
            return true;
        }

        /// <summary>Forwards the service manager's commands and power events to the component.</summary>
        private class HostedService : ServiceBase
        {
            private readonly HostService m_Host;

            public HostedService(HostService host)
            {
                m_Host = host;
                ServiceName = host.FullServiceName;
                CanStop = true;
                CanShutdown = true;
                CanPauseAndContinue = true;
                CanHandlePowerEvent = host.Component is IPowerEventHandler;
            }

            protected override void OnStart(string[] args)
            {
                m_Host.Component.Initialize();
            }

            protected override void OnStop()
            {
                m_Host.Component.Shutdown();
            }

            protected override void OnShutdown()
            {
                m_Host.Component.Shutdown();
            }

            protected override void OnPause()
            {
                m_Host.Component.Pause();
            }

            protected override void OnContinue()
            {
                m_Host.Component.Continue();
            }

            protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
            {
                IPowerEventHandler handler = m_Host.Component as IPowerEventHandler;
                if (handler == null)
                    return true;
                switch (powerStatus)
                {
                    case PowerBroadcastStatus.BatteryLow:
                        handler.OnBatteryLow();
                        break;
                    case PowerBroadcastStatus.PowerStatusChange:
                        if (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
                            handler.OnBattery();
                        else if (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Online)
                            handler.OnAC();
                        break;
                    case PowerBroadcastStatus.QuerySuspend:
                        return handler.IsSuspendEnabled();
                    case PowerBroadcastStatus.QuerySuspendFailed:
                        handler.OnSuspendDenied();
                        break;
                    case PowerBroadcastStatus.Suspend:
                        handler.OnSuspend();
                        break;
                    case PowerBroadcastStatus.ResumeCritical:
                        handler.OnResume(EPowerResumeType.eprtCritical);
                        break;
                    case PowerBroadcastStatus.ResumeAutomatic:
                        handler.OnResume(EPowerResumeType.eprtAutomatic);
                        break;
                    case PowerBroadcastStatus.ResumeSuspend:
                        handler.OnResume(EPowerResumeType.eprtSuspended);
                        break;
                }
                return true;
            }
        }
    }
}
