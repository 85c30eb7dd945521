using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using EAPEngine;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI;
using MelmeLin.Common;
using MelmeLin.Common.WCF;
using MelmeLin.Transport;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The tray client as a user starts it: the stand-in EAP server at the client's default
    /// addresses (with this workstation registered), the client service (050) as its own process
    /// from this folder, and the program itself (MelmeLin.ClientSTS.UI.exe instance=..., with its
    /// .exe.config) in an application domain of this process on its own STA thread. The jobs
    /// below run in that domain, on the form's thread.
    /// </summary>
    public sealed class TrayClient : IDisposable
    {
        public EapServer Server { get; private set; }
        public readonly string Instance = "Test" + Guid.NewGuid().ToString("N");
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string m_Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trayui-" + Guid.NewGuid().ToString("N"))).FullName;
        private Process m_Service;
        public string UpdaterFolder { get { return Path.Combine(m_Folder, "Updater"); } }
        private readonly AppDomain m_Program;
        private readonly Thread m_Thread;

        /// <summary>What the stand-in server writes (its refusals).</summary>
        public static readonly StringWriter ServerOutput = new StringWriter();

        /// <param name="edit">Changes the stand-in server's data for one test.</param>
        public TrayClient(Action<XElement> edit = null)
        {
            Console.SetOut(ServerOutput);
            XElement data = XElement.Load(Path.Combine(Dir, "EAPEngine.data.xml"));
            data.Add(new XElement("Workstation", new XAttribute("Name", Helpers.GetWorkStationFullName()), new XAttribute("AccountId", 7),
                new XAttribute("ExternalId", "S-1-5-21-1000"), new XAttribute("AccountSystem", "LOCAL")));
            if (edit != null)
                edit(data);
            data.Save(Path.Combine(m_Folder, "data.xml"));
            StartServer();

            // The service's monitors start at once, as on a real start (066 logs the workstation on
            // before a monitor's call); the update monitor too (60 s by default), so its check comes
            // within a test. Mono's registry (HKLM) holds the settings.
            string settings = Directory.CreateDirectory(Path.Combine(m_Folder, "registry/LocalMachine/software/aladdin/enterprise application platform client/default/dispatcher")).FullName;
            // UpdateInfo.TempPath (the package, the updater's copy) in this folder, not in /usr/share.
            new XElement("values", new[] { "Notification", "Profile", "Workstation", "Update" }.Select(m => new XElement("value",
                new XAttribute("name", m + "MonitorWaitBeforeStart"), new XAttribute("type", "string"), 0)),
                new XElement("value", new XAttribute("name", "UpdateMonitorTempDirectory"), new XAttribute("type", "string"), UpdaterFolder)).Save(Path.Combine(settings, "values.xml"));
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "MelmeLin.Client.Service.exe") + "\" instance=Default debug=true")
            {
                UseShellExecute = false,
                WorkingDirectory = m_Folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["ALLUSERSPROFILE"] = m_Folder;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(m_Folder, "registry");
            // A culture, as Windows always has (C gives Mono the invariant one, which the updater's arguments lose).
            info.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            m_Service = Process.Start(info);
            m_Service.BeginOutputReadLine();
            m_Service.BeginErrorReadLine();
            // The service is up before the user's tray starts, as at a logon.
            WaitFor(ServiceAnswers, "the service did not answer");

            // The program's own config, checking the connections every 3 s instead of 5 min.
            XDocument config = XDocument.Load(Path.Combine(Dir, "MelmeLin.ClientSTS.UI.exe.config"));
            config.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "AutoRefreshInterval"), new XAttribute("value", "3000")));
            config.Save(Path.Combine(m_Folder, "ui.config"));
            m_Program = AppDomain.CreateDomain("MelmeLin.ClientSTS.UI", null, new AppDomainSetup { ApplicationBase = Dir, ConfigurationFile = Path.Combine(m_Folder, "ui.config") });
            m_Thread = new Thread(() => m_Program.ExecuteAssembly(Path.Combine(Dir, "MelmeLin.ClientSTS.UI.exe"), new[] { "instance=" + Instance }));
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.Start();
            try
            {
                WaitFor(() => Run<bool>(() => Form != null && Form.IsHandleCreated), "the main form did not start");
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Whether the client service answers a control call within 10 s. Mono's net.tcp host now and
        /// then leaves the first request after it opened unanswered, and Mono's client then waits for
        /// ever (the tray's first status call did, and it showed N/A for good): such a call is left.
        /// </summary>
        private static bool ServiceAnswers()
        {
            var factory = new ChannelFactory<IControlManager>(RemoteClientBase.GetConfiguredNetTcpBinding(true), "net.tcp://localhost:8736/EAPClient/");
            OperationKnownTypesBehavior.Apply(factory.Endpoint);
            Task call = Task.Run(() => factory.CreateChannel().GetStatus());
            try
            {
                return call.Wait(10000);
            }
            catch (AggregateException)
            {
                return false;
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>The stand-in server on this data (again, after Server.Dispose()).</summary>
        public void StartServer()
        {
            Server = new EapServer(Path.Combine(m_Folder, "data.xml"), "http://localhost:9011/EAPEngine/Default/STS", "http://localhost:9009/EAPEngine/Default/ClientManager", "WSHttp");
        }

        /// <summary>Stops the client service's process (TERM, as a service stop ends it) and starts it again.</summary>
        public void RestartService(Action whileStopped)
        {
            Process.Start("kill", "-TERM " + m_Service.Id).WaitForExit();
            m_Service.WaitForExit(30000);
            whileStopped();
            m_Service = Process.Start(m_Service.StartInfo);
            m_Service.BeginOutputReadLine();
            m_Service.BeginErrorReadLine();
        }

        /// <summary>Runs the job in the program's domain (it must be a static lambda: no captured state).</summary>
        public T Run<T>(Func<T> job, string argument = null)
        {
            m_Program.SetData("Argument", argument);
            m_Program.SetData("Job", job);
            m_Program.DoCallBack(RunJob);
            return (T)m_Program.GetData("Result");
        }

        private static void RunJob()
        {
            var job = (Delegate)AppDomain.CurrentDomain.GetData("Job");
            AppDomain.CurrentDomain.SetData("Result", job.DynamicInvoke());
        }

        // In the program's domain:

        public static string Argument
        {
            get { return (string)AppDomain.CurrentDomain.GetData("Argument"); }
        }

        public static MainForm Form
        {
            get { return Application.OpenForms.OfType<MainForm>().FirstOrDefault(); }
        }

        /// <summary>A control or field of the form (its designer names), read on its thread.</summary>
        public static T OnForm<T>(Func<T> read)
        {
            return (T)Form.Invoke(read);
        }

        public static T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>Runs one of the form's handlers as a click does (not waiting for the dialogs it opens).</summary>
        public static bool Click(string handler)
        {
            MethodInfo method = typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            Form.BeginInvoke(new Action(() => method.Invoke(Form, new object[] { Form, EventArgs.Empty })));
            return true;
        }

        /// <summary>Waits for a shown dialog of the program and answers it on its thread.</summary>
        public static bool Answer<TForm>(Func<TForm, bool> isIt, Action<TForm> answer) where TForm : Form
        {
            TForm dialog = null;
            WaitFor(() => (dialog = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible && isIt(f))) != null, "no " + typeof(TForm).Name);
            dialog.Invoke(new Action(() => answer(dialog)));
            return true;
        }

        public static void WaitFor(Func<bool> condition, string message)
        {
            DateTime end = DateTime.Now.AddSeconds(90);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException(message + "\n" + ServerOutput);
                Thread.Sleep(300);
            }
        }

        public void Dispose()
        {
            if (Run(() => Form != null))
                Run(() => Click("toolStripMenuItemQuit_Click"));
            m_Thread.Join(TimeSpan.FromSeconds(30));
            if (!m_Service.HasExited)
            {
                Process.Start("kill", "-TERM " + m_Service.Id).WaitForExit();
                if (!m_Service.WaitForExit(30000))
                    m_Service.Kill();
            }
            Server.Dispose();
            try
            {
                Directory.Delete(m_Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
