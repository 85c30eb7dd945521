/*
 * Runs a copy of the client service as a separate mono process next to an in-process EapServer,
 * and lets tests call its control endpoint and wait on conditions. The constructor copies the
 * program folder and saves the server data. It starts the server on free local ports and rewrites
 * the copy's appSettings so the program uses that server and listens on ControlAddress. Start then
 * launches the process and polls until the components report started. StopServer and StartServer
 * take the server away and bring it back on the same data file and addresses. Dispose terminates
 * the process, disposes the server and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using EAPEngine;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.WCF;
using MelmeLin.Transport;
using SYRERIX.Common.Host;

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>
    /// The stand-in EAP server (in this process) and the client service started as the README says
    /// (mono MelmeLin.Client.Service.exe instance=Default debug=true) from a copy of the program
    /// folder, whose .exe.config points at the server and sets the given component settings; its
    /// registry (Mono's) and data folder (ALLUSERSPROFILE) are in the copy.
    /// </summary>
    public sealed class ClientServiceProcess : IDisposable
    {
        /// <summary>
        /// This is the root of the copied program; the data, registry and Logs folders are under
        /// it, so deleting it removes everything the run left.
        /// </summary>
        public readonly string Folder;
        public readonly string ControlAddress;
        /// <summary>
        /// The STS and ClientManager addresses share one base URL and are kept so StartServer can
        /// rebuild the server on the same addresses.
        /// </summary>
        private readonly string m_Sts;
        private readonly string m_ClientManager;
        private readonly string m_DataFile;
        /// <summary>
        /// The process's output callbacks append to this builder as lines arrive, so every access
        /// locks it.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder();
        private Process m_Process;

        public EapServer Server { get; private set; }

        public ClientServiceProcess(XElement serverData, IDictionary<string, string> settings)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "clientsvc-" + Guid.NewGuid().ToString("N"))).FullName;
            string source = AppDomain.CurrentDomain.BaseDirectory;
            // Only top-level files and the three named subfolders are copied, each one level deep;
            // a missing subfolder makes GetFiles throw.
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            foreach (string folder in new[] { "Extensions", "en", "CAPI" })
            {
                Directory.CreateDirectory(Path.Combine(Folder, folder));
                foreach (string file in Directory.GetFiles(Path.Combine(source, folder)))
                    File.Copy(file, Path.Combine(Folder, folder, Path.GetFileName(file)));
            }

            // FreePort is called twice, once for the HTTP server and once for the control
            // endpoint.
            string server = "http://localhost:" + FreePort() + "/EAPEngine/Default/";
            m_Sts = server + "STS";
            m_ClientManager = server + "ClientManager";
            ControlAddress = "net.tcp://localhost:" + FreePort() + "/EAPClient/";
            m_DataFile = Path.Combine(Folder, "EAPEngine.test.xml");
            // EapServer takes a file path, and StartServer hands this same path to every new
            // server.
            serverData.Save(m_DataFile);
            // The server is up before the config is written and before Start launches the program.
            StartServer();

            string config = Path.Combine(Folder, "MelmeLin.Client.Service.exe.config");
            XDocument doc = XDocument.Load(config);
            XElement appSettings = doc.Root.Element("appSettings");
            // The caller's settings come first and the three addresses are added after them, so a
            // caller key with one of those names makes the initializer throw.
            var values = new Dictionary<string, string>(settings)
            {
                { "ControlManager.Address", ControlAddress },
                { "TransportManager.StsAddress", m_Sts },
                { "TransportManager.ServerAddress", m_ClientManager }
            };
            foreach (var setting in values)
            {
                // Any existing add entry with the key is removed first, so each key ends up once,
                // with the new value.
                appSettings.Elements("add").Where(e => (string)e.Attribute("key") == setting.Key).Remove();
                appSettings.Add(new XElement("add", new XAttribute("key", setting.Key), new XAttribute("value", setting.Value)));
            }
            doc.Save(config);
        }

        public void StartServer()
        {
            Server = new EapServer(m_DataFile, m_Sts, m_ClientManager, "WSHttp");
        }

        public void StopServer()
        {
            // Server keeps the disposed instance until StartServer replaces it.
            Server.Dispose();
        }

        /// <summary>Starts the program and waits until its components have started.</summary>
        public void Start()
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "MelmeLin.Client.Service.exe") + "\" instance=Default debug=true")
            {
                UseShellExecute = false,
                WorkingDirectory = Folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Pointing these into Folder means the program's data and registry are removed with
            // the folder when Dispose deletes it.
            info.EnvironmentVariables["ALLUSERSPROFILE"] = Path.Combine(Folder, "data");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Folder, "registry");
            // MONO_IOMAP=all makes Mono map file paths case-insensitively and accept backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A culture, as Windows always has (C gives Mono the invariant one, whose empty name
            // the updater's arguments lose).
            info.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            m_Process = Process.Start(info);
            // Reading starts only with BeginOutputReadLine, so these handlers are in place first.
            // A null e.Data at end of stream appends an empty line.
            m_Process.OutputDataReceived += (s, e) => { lock (m_Output) m_Output.AppendLine(e.Data); };
            m_Process.ErrorDataReceived += (s, e) => { lock (m_Output) m_Output.AppendLine(e.Data); };
            m_Process.BeginOutputReadLine();
            m_Process.BeginErrorReadLine();
            // GetStatus is polled through the control endpoint, and a failed connection counts as
            // not started until the 60 s limit.
            Assert(() => Call(c => c.GetStatus()) == EComponentStatus.cesStarted, "the service did not start");
        }

        /// <summary>Ends the program as the service manager or Ctrl+C does (SIGTERM).</summary>
        public void Terminate()
        {
            // Returns at once if the process never started or has already ended, so Dispose can
            // follow an explicit Terminate.
            if (m_Process == null || m_Process.HasExited)
                return;
            // SIGTERM through kill lets the program shut its components down; after 30 s it is
            // killed outright.
            Process.Start("kill", "-TERM " + m_Process.Id).WaitForExit();
            if (!m_Process.WaitForExit(30000))
                m_Process.Kill();
            // The parameterless WaitForExit also waits for the redirected output to be read to the
            // end.
            m_Process.WaitForExit();
        }

        /// <summary>A call of the control service, as the tray UI makes it.</summary>
        public T Call<T>(Func<IControlManager, T> call)
        {
            // A new factory per call, disposed at the end, so no channel outlives the call.
            using (var factory = new ChannelFactory<IControlManager>(RemoteClientBase.GetConfiguredNetTcpBinding(true), ControlAddress))
            {
                // The operation known types are applied to the endpoint before any channel is
                // created from it.
                OperationKnownTypesBehavior.Apply(factory.Endpoint);
                IControlManager channel = factory.CreateChannel();
                // Mono's net.tcp listener now and then resets a connection at its preamble: opened again.
                for (int attempt = 1; ; attempt++)
                {
                    try
                    {
                        ((IClientChannel)channel).Open();
                        break;
                    }
                    catch (Exception) when (attempt < 3)
                    {
                        Thread.Sleep(500);
                        // A channel whose Open failed is faulted in WCF, so a new one is made for
                        // the retry.
                        channel = factory.CreateChannel();
                    }
                }
                // If call throws, Close is skipped, but the using block still disposes the
                // factory.
                T result = call(channel);
                ((IClientChannel)channel).Close();
                return result;
            }
        }

        public void Call(Action<IControlManager> call)
        {
            // The Action is wrapped to return 0 so the generic overload does the work.
            Call(c => { call(c); return 0; });
        }

        /// <summary>Waits (up to 60 s) until the condition holds; a failed call counts as false.</summary>
        public void Assert(Func<bool> condition, string message)
        {
            // The condition always runs at least once, because the deadline is checked only after
            // each try.
            DateTime end = DateTime.Now.AddSeconds(60);
            Exception last = null;
            while (true)
            {
                try
                {
                    if (condition())
                        return;
                }
                catch (Exception e)
                {
                    last = e;
                    // Only a thrown exception checks for an exited process, which ends the wait at
                    // once. A condition that just returns false waits out the full 60 s.
                    if (m_Process != null && m_Process.HasExited)
                        throw new Exception(message + ": the program ended\n" + Output);
                }
                if (DateTime.Now > end)
                    throw new Exception(message + "\n" + Output, last);
                Thread.Sleep(500);
            }
        }

        /// <summary>What the program printed, and the errors and warnings of its log.</summary>
        public string Output
        {
            get
            {
                // All files under Logs are read. Lines with ERROR or WARN are kept, along with
                // lines starting with System. or MelmeLin. GetFiles throws if the program has not
                // yet created Logs.
                string log = string.Join("\n", Directory.GetFiles(Path.Combine(Folder, "Logs")).SelectMany(File.ReadAllLines)
                    .Where(l => l.Contains(" ERROR ") || l.Contains(" WARN ") || l.StartsWith("System.") || l.StartsWith("MelmeLin.")));
                // Concatenation calls ToString inside the lock, so the output text is a consistent
                // snapshot.
                lock (m_Output) return m_Output + "\nLog:\n" + log;
            }
        }

        public string[] ServerCalls
        {
            // Server.Calls is locked while it is copied into a new array.
            get { lock (Server.Calls) return Server.Calls.ToArray(); }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 makes the system pick a free port, and the listener is stopped so the server
            // or service can bind it.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Terminate();
            Server.Dispose();
            try
            {
                // An IOException while deleting, such as a file still in use, leaves the folder
                // behind without failing the test.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
