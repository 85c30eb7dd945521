/*
 * Tests the client updater's progress UI and its update command. The progress form listens to an
 * in-process event service, and tests publish steps to it and answer message boxes through Ui. The
 * -update test runs the updater as a child process and talks to its service through
 * EventServiceClient. Parallel runs are turned off for the assembly because the tests share the
 * service, the open forms and files in the base folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using MelmeLin.Client.Updater;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLin.Tools.Tests
{
    public class UpdaterTests
    {
        [Fact]
        public void Progress_AsksRetry_ThenShowsErrorWindowWithLogFolder()
        {
            // The form reads progress from this service; it must be started before the form shows
            // and is stopped in finally.
            var service = new EventService();
            service.StartService();
            try
            {
                // The client path does not exist, so nothing can be restarted after the steps
                // finish.
                var ui = Ui.Run(() => Program.ShowUpdateProgress("/nonexistent/MelmeLin.ClientSTS.UI.exe", "9.9.9.1"));

                service.PublishProgress(new UpdateProgress("step"));
                // The form answers each retry prompt through SetLastActionRetryFlag.
                bool first = false, second = true;
                // A retry step blocks its publisher until the form answers, so steps are published
                // from another thread while this one answers the message boxes.
                var publisher = new Thread(() =>
                {
                    // PublishProgress returns the answer to the retry prompt: the first box gets
                    // Retry (true), the second Cancel (false).
                    first = service.PublishProgress(new UpdateProgress("uninstall failed", "boom", true));
                    second = service.PublishProgress(new UpdateProgress("uninstall failed", "boom", true));
                    // A last step carrying an exception opens the error window.
                    service.PublishProgress(new UpdateProgress("done", "boom", false));
                });
                publisher.Start();

                // The order matters: the first box is answered Retry, the second Cancel, matching
                // the publisher's two calls.
                Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.Retry);
                Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.Cancel);
                Assert.True(publisher.Join(10000));
                Assert.True(first);
                Assert.False(second);

                var error = Ui.WaitForm(f => f is FrmUpdateError);
                string folder = (string)error.Invoke(new Func<string>(() => error.Controls["linkLabelLogFolder"].Text));
                // The log folder is named after the version passed to ShowUpdateProgress and must
                // exist.
                Assert.EndsWith("Results-9.9.9.1", folder);
                Assert.True(Directory.Exists(folder));
                // Closing the error window on its own thread ends the UI thread joined below.
                error.Invoke(new Action(error.Close));
                Assert.True(ui.Join(10000));
            }
            finally
            {
                service.StopService();
            }
        }

        [Fact]
        public void Progress_Finished_RestartsClientAndReportsSuccess()
        {
            // The client script writes a marker file next to itself when run, so the test can tell
            // that the client was started.
            string client = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid() + ".sh");
            File.WriteAllText(client, "#!/bin/sh\ntouch \"$0.started\"\n");
            // The script needs the execute bit before it can be started.
            Process.Start("chmod", "+x \"" + client + "\"").WaitForExit();
            var service = new EventService();
            service.StartService();
            try
            {
                var ui = Ui.Run(() => Program.ShowUpdateProgress(client, "9.9.9.3"));
                // A finished step with no exception takes the success path.
                service.PublishProgress(new UpdateProgress("done", true));

                Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.OK);
                Assert.True(ui.Join(10000));
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f is FrmUpdateError);
                var watch = Stopwatch.StartNew();
                // The client is started without waiting for it, so the marker is polled for up to
                // 10 seconds.
                while (!File.Exists(client + ".started") && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(100);
                Assert.True(File.Exists(client + ".started"));
            }
            finally
            {
                service.StopService();
                File.Delete(client);
                File.Delete(client + ".started");
            }
        }

        [Fact]
        public void Update_ReachesInstallerStep_AndRecordsFailure()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Any old result file is deleted so the assertions read only what this run writes.
            string result = Path.Combine(dir, "UpdateResult.xml");
            File.Delete(result);
            string package = Path.Combine(Path.GetTempPath(), "Client-" + Guid.NewGuid() + ".msi");
            File.WriteAllText(package, "");
            // Arguments are the package, version, culture and user; the version and user are
            // checked in the result file later.
            var updater = Process.Start(new ProcessStartInfo("mono",
                string.Format("\"{0}\" -update \"{1}\" 9.9.9.2 ru tester", Path.Combine(dir, "MelmeLin.ClientSTS.Updater.exe"), package))
            { UseShellExecute = false, WorkingDirectory = dir });
            try
            {
                // There is no msiexec here: uninstall fails and the updater waits for the retry answer.
                UpdateProgress progress = null;
                var watch = Stopwatch.StartNew();
                // Polls once per half second, for up to a minute, until the updater reports a step
                // that asks for retry.
                while ((progress == null || !progress.Retry) && watch.ElapsedMilliseconds < 60000)
                {
                    Thread.Sleep(500);
                    // A new client per attempt, because a channel that failed cannot be used
                    // again.
                    var client = new EventServiceClient();
                    try { progress = client.GetUpdateProgress(); client.Close(); }
                    // Mono's Abort connects first when the channel was never made: the updater may not listen yet.
                    catch (Exception) { try { client.Abort(); } catch (Exception) { } }
                }
                Assert.True(progress != null && progress.Retry, "no retry prompt");
                var answer = new EventServiceClient();
                // Declining the retry lets the updater give up, record the failure and exit.
                answer.SetLastActionRetryFlag(false);
                answer.Close();

                Assert.True(updater.WaitForExit(60000));
                // The updater exits with 0 even though the update failed; the failure is recorded
                // in the result file.
                Assert.Equal(0, updater.ExitCode);
                XNamespace ns = "http://schemas.datacontract.org/2004/07/UpdateResult";
                var xml = XDocument.Load(result).Root;
                Assert.Equal(ns + "updateResult", xml.Name);
                Assert.Equal("9.9.9.2", (string)xml.Element(ns + "version"));
                Assert.Equal("tester", (string)xml.Element(ns + "user"));
                // The exception saved in the result matches the one shown in the retry step.
                Assert.Equal(progress.Exception, (string)xml.Element(ns + "exception"));
                Assert.True(File.Exists(package));
            }
            finally
            {
                // If an assertion fails while the updater still runs, it is killed so it does not
                // outlive the test.
                if (!updater.HasExited) updater.Kill();
                File.Delete(package);
            }
        }

        [Fact]
        public void UnknownCommand_ShowsUsage()
        {
            // Main is private and static, so it is found by reflection and run in this process.
            var main = typeof(Program).GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            // "-install" is not a mode the updater accepts, so it shows usage in a message box and
            // logs it.
            var ui = Ui.Run(() => main.Invoke(null, new object[] { new[] { "-install", "x", "y", "z" } }));
            Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.OK);
            Assert.True(ui.Join(10000));
            // Main ran inside the test process, so its log file is named with this process's id.
            string log = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"), "Updater_" + Process.GetCurrentProcess().Id + ".log").Single();
            string text = ReadShared(log);
            Assert.Contains("Invalid mode", text);
            Assert.Contains("MelmeLin.ClientSTS.Updater.exe -progress", text);
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be read while the logger may still have it open
            // for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }

    /// <summary>Runs a WinForms job on its own STA thread and finds its windows.</summary>
    static class Ui
    {
        /// <summary>
        /// WinForms needs an STA thread; a background thread does not keep the process alive if a
        /// window never closes.
        /// </summary>
        public static Thread Run(Action action)
        {
            var thread = new Thread(() => action());
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        public static Form WaitForm(Func<Form, bool> match, int timeout = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeout)
            {
                // OpenForms is copied first because other threads add and remove forms; only shown
                // forms with a handle are returned, so Invoke on them works.
                var form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.IsHandleCreated && f.Visible && match(f));
                if (form != null)
                    return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException("No such window");
        }

        public static void Answer(Func<Form, bool> match, DialogResult result)
        {
            var form = WaitForm(match);
            // Setting DialogResult on a modal form closes it, and it must be set on the form's own
            // thread.
            form.Invoke(new Action(() => form.DialogResult = result));
            var watch = Stopwatch.StartNew();
            // Waits up to 10 seconds for the form to leave OpenForms, so the next Answer does not
            // find the same box again.
            while (Application.OpenForms.Cast<Form>().ToArray().Contains(form) && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
        }
    }
}
