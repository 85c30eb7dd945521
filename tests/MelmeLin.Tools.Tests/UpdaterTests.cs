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
            var service = new EventService();
            service.StartService();
            try
            {
                var ui = Ui.Run(() => Program.ShowUpdateProgress("/nonexistent/MelmeLin.ClientSTS.UI.exe", "9.9.9.1"));

                service.PublishProgress(new UpdateProgress("step"));
                // The form answers each retry prompt through SetLastActionRetryFlag.
                bool first = false, second = true;
                var publisher = new Thread(() =>
                {
                    first = service.PublishProgress(new UpdateProgress("uninstall failed", "boom", true));
                    second = service.PublishProgress(new UpdateProgress("uninstall failed", "boom", true));
                    service.PublishProgress(new UpdateProgress("done", "boom", false));
                });
                publisher.Start();

                Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.Retry);
                Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.Cancel);
                Assert.True(publisher.Join(10000));
                Assert.True(first);
                Assert.False(second);

                var error = Ui.WaitForm(f => f is FrmUpdateError);
                string folder = (string)error.Invoke(new Func<string>(() => error.Controls["linkLabelLogFolder"].Text));
                Assert.EndsWith("Results-9.9.9.1", folder);
                Assert.True(Directory.Exists(folder));
                error.Invoke(new Action(error.Close));
                Assert.True(ui.Join(10000));
            }
            finally
            {
                service.StopService();
            }
        }
    }

    /// <summary>Runs a WinForms job on its own STA thread and finds its windows.</summary>
    static class Ui
    {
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
            form.Invoke(new Action(() => form.DialogResult = result));
            var watch = Stopwatch.StartNew();
            while (Application.OpenForms.Cast<Form>().ToArray().Contains(form) && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
        }
    }
}
