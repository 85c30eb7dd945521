// Stand-in EAP server: the console program.
//   EAPEngine.exe [data file] [STS address] [ClientManager address]
// Defaults: EAPEngine.data.xml beside the exe, the client's default addresses
// http://localhost:9011/EAPEngine/Default/STS and http://localhost:9009/EAPEngine/Default/ClientManager.
// appSettings "TransportBinding" (BasicHttp, WSHttp or NetTcp) names the binding; the client
// must name the same one.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace EAPEngine
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EAPEngine.data.xml");
            string sts = args.Length > 1 ? args[1] : "http://localhost:9011/EAPEngine/Default/STS";
            string clientManager = args.Length > 2 ? args[2] : "http://localhost:9009/EAPEngine/Default/ClientManager";
            using (new EapServer(dataFile, sts, clientManager, ConfigurationManager.AppSettings["TransportBinding"]))
            {
                Console.WriteLine("EAP stand-in server: STS {0}, ClientManager {1}. Ctrl+C stops it.", sts, clientManager);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
