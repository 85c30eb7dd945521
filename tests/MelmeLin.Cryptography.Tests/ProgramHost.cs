using System;

namespace MelmeLin.Cryptography.Tests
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

        public static string Run(CrossAppDomainDelegate job)
        {
            // Not unloaded (Mono 6.8 aborts the calling thread there); it ends with the test process.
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
