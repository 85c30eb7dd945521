using System;

namespace MelmeLin.Platform.Tests
{
    /// <summary>
    /// Starts an application domain set up like the program that hosts the extension manager: its base
    /// folder holds the loader and its Extensions folder, and an executable is its entry assembly.
    /// </summary>
    public static class ProgramHost
    {
        public static int Main(string[] args)
        {
            return 0;
        }

        public static void Run(CrossAppDomainDelegate job)
        {
            // The domain is not unloaded: under Mono 6.8, AppDomain.Unload after a failed scan aborts
            // the calling thread. It ends with the test process.
            AppDomain domain = AppDomain.CreateDomain("ProgramHost", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            domain.ExecuteAssembly(typeof(ProgramHost).Assembly.Location);
            domain.DoCallBack(job);
            Result = (string)domain.GetData("Result");
        }

        /// <summary>What the last job handed back with Return.</summary>
        public static string Result { get; private set; }

        public static void Return(string value)
        {
            AppDomain.CurrentDomain.SetData("Result", value);
        }
    }
}
