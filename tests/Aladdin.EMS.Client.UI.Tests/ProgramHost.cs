using System;

namespace Aladdin.EMS.Client.UI.Tests
{
    /// <summary>
    /// Starts an application domain set up like the tray client that hosts the extension manager:
    /// its base folder holds the loader and its Extensions folder, and an executable is its entry assembly.
    /// </summary>
    public static class ProgramHost
    {
        public static int Main(string[] args)
        {
            return 0;
        }

        public static string Run(CrossAppDomainDelegate job)
        {
            // Not unloaded: under Mono 6.8 AppDomain.Unload may abort the calling thread.
            AppDomain domain = AppDomain.CreateDomain("ProgramHost", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            domain.ExecuteAssembly(typeof(ProgramHost).Assembly.Location);
            domain.DoCallBack(job);
            return (string)domain.GetData("Result");
        }

        public static void Return(string value)
        {
            AppDomain.CurrentDomain.SetData("Result", value);
        }
    }
}
