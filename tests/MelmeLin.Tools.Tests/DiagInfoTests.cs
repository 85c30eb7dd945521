/*
 * Drives the diagnostics tool in three ways: as a separate mono process in unattended mode, by
 * calling its collection and report steps on a wizard context, and through the wizard's pages on a
 * UI thread. Each file-based test works in a new temp folder that its finally block deletes. The
 * UI tests start the wizard with Ui.Run and wait for its form, then touch controls only inside
 * Invoke or BeginInvoke, because the controls belong to the UI thread. Descendants walks the whole
 * control tree so that buttons and pages can be found by text or by type.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Diagnostics;
using MelmeLin.DiagInfo.DiagInfoWizard;
using Xunit;

namespace MelmeLin.Tools.Tests
{
    public class DiagInfoTests
    {
        /// <summary>
        /// Runs the tool's executable under mono with the quoted path and the given arguments, and
        /// returns its exit code.
        /// </summary>
        private static int RunDiagInfo(string args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelmeLin.DiagInfo.exe");
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false }))
            {
                // WaitForExit returns false after 60 seconds, and the assertion then fails before
                // ExitCode is read; reading ExitCode on a process that is still running would
                // throw.
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }
        }

        [Fact]
        public void Unattended_WritesReport_AndFailsOnUnwritablePath()
        {
            // The Guid gives each run its own folder, so parallel or leftover runs do not collide.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "diag-" + Guid.NewGuid())).FullName;
            try
            {
                string report = Path.Combine(dir, "report.txt");
                // The arguments are the archive path first and the report path second; exit code 0
                // means both were written.
                Assert.Equal(0, RunDiagInfo(string.Format("\"{0}\" \"{1}\"", Path.Combine(dir, "out.zip"), report)));
                // Product discovery has no Windows Installer here, so the report lists only the closing steps.
                Assert.StartsWith("Архивация отчета...", File.ReadAllText(report));

                // -1 is exit status 255 here.
                Assert.Equal(255, RunDiagInfo(string.Format("\"{0}\" \"{1}\"", Path.Combine(dir, "out.zip"), Path.Combine(dir, "missing", "report.txt"))));
                // A single argument is also rejected with 255.
                Assert.Equal(255, RunDiagInfo("only-one-argument.zip"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Collection_OfAnInstalledProduct_GoesIntoTheArchiveAndReport()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "diag-" + Guid.NewGuid())).FullName;
            try
            {
                // This builds an install folder with the files collection looks for: the client's
                // config, a real assembly file, and a host config whose NotificationStorePath
                // points at the store folder.
                string install = Directory.CreateDirectory(Path.Combine(dir, "Client")).FullName;
                string store = Directory.CreateDirectory(Path.Combine(dir, "Store")).FullName;
                File.WriteAllText(Path.Combine(install, "MelmeLin.ClientSTS.UI.exe.config"), "<configuration />");
                File.Copy(typeof(Xunit.FactAttribute).Assembly.Location, Path.Combine(install, "xunit.core.dll"));
                File.WriteAllText(Path.Combine(install, "ClientStsHostConfig.xml"),
                    "<InstallHelperConfig><CustomParams><StringKeyValuePair Key=\"NotificationStorePath\" Value=\"" + store + "\" /></CustomParams></InstallHelperConfig>");
                File.WriteAllText(Path.Combine(store, "notifications.dat"), "n");

                var wizard = new DiagInfoWizard();
                // Context is cast to the concrete type so that the product list and output name
                // can be set.
                var context = (DiagInfoWizardContext)wizard.Context;
                // What discovery returns for an installed client on a Windows host.
                context.InstalledAppInfo = new[]
                {
                    new InstalledAppInfo
                    {
                        Name = "JMS Client", InstalledPath = install, VersionString = "3.4.0.0",
                        DiagAppConfig = context.DiagAppConfig.Single(c => c.Description == "JMS Client x64")
                    }
                };
                // Collection writes the archive to OutFileName, and only after that does the
                // report step save the result of each step, so the two calls must keep this order.
                context.OutFileName = Path.Combine(dir, "out.zip");
                ProgressPage.ExecuteUnattended(context);
                SaveLogPage.ExecuteUnattended(context, Path.Combine(dir, "report.txt"));

                string[] entries;
                // Entry names are copied into an array inside the using block, because the archive
                // is closed after it.
                using (var zip = ZipFile.OpenRead(context.OutFileName))
                    entries = zip.Entries.Select(e => e.FullName).ToArray();
                Assert.Contains("JMS Client x64/installedAppInfo.xml", entries);
                Assert.Contains("JMS Client x64/Config/MelmeLin.ClientSTS.UI.exe.config", entries);
                Assert.Contains("JMS Client x64/Config/ClientStsHostConfig.xml", entries);
                Assert.Contains("JMS Client x64/FileInfo/installedPath.xml", entries);
                // The store's file goes under Log with a folder name ending in _Store; the rest of
                // that name is not asserted.
                Assert.Contains(entries, e => e.StartsWith("JMS Client x64/Log/") && e.EndsWith("_Store/notifications.dat"));

                string report = File.ReadAllText(Path.Combine(dir, "report.txt"));
                Assert.Contains("Отчет сформирован успешно.", report);
                Assert.Contains(" - OK.", report);
                wizard.Dispose();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Wizard_GoesFromWelcomeToProducts_AndFindsNoneWithoutWindowsInstaller()
        {
            DiagInfoWizard wizard = null;
            // Application.Run blocks the thread started by Ui.Run until the wizard closes; the
            // later Join checks that it did.
            var ui = Ui.Run(() => { wizard = new DiagInfoWizard(); Application.Run(wizard); });
            // The form opens only after wizard has been assigned, so it is set from here on.
            Ui.WaitForm(f => f is DiagInfoWizard);

            // The button lookup runs inside Invoke, while page does not invoke on its own and is
            // called only from inside Invoke calls.
            Func<string, Button> button = text => (Button)wizard.Invoke(new Func<Button>(() => Descendants(wizard).OfType<Button>().Single(b => b.Text == text)));
            Func<InstalledAppPage> page = () => Descendants(wizard).OfType<InstalledAppPage>().Single();
            // The assertion passes only when no layout fault is found, and it prints the fault
            // text otherwise.
            Func<string> faults = () => (string)wizard.Invoke(new Func<string>(() => WindowLayout.Faults(wizard)));
            { string f = faults(); Assert.True(f == "", f); }
            // Next on the welcome page opens the product page, which searches for installed
            // products.
            wizard.Invoke(new Action(() => button("Next >").PerformClick()));
            { string f = faults(); Assert.True(f == "", f); }

            string caption = (string)wizard.Invoke(new Func<string>(() => page().Controls.Find("lblSearchInstalledProductsCaption", true)[0].Text));
            Assert.Equal("Продукты не найдены", caption);
            Assert.True((bool)wizard.Invoke(new Func<bool>(() => page().Visible)));
            // With no product found there is nothing to pick, so Next stays disabled.
            Assert.False((bool)wizard.Invoke(new Func<bool>(() => button("Next >").Enabled)));

            // Cancel closes the wizard, which ends Application.Run and lets its thread finish
            // within the 10 seconds.
            wizard.Invoke(new Action(() => button("Cancel").PerformClick()));
            Assert.True(ui.Join(10000));
        }

        [Fact]
        public void Wizard_FilePage_WarnsOnAMalformedFileName_AndStays()
        {
            DiagInfoWizard wizard = null;
            var ui = Ui.Run(() => { wizard = new DiagInfoWizard(); Application.Run(wizard); });
            Ui.WaitForm(f => f is DiagInfoWizard);

            // This lookup does not invoke by itself, so each use below calls it inside an Invoke.
            Func<string, Button> button = text => Descendants(wizard).OfType<Button>().Single(b => b.Text == text);
            Func<bool> onFilePage = () => (bool)wizard.Invoke(new Func<bool>(() => Descendants(wizard).OfType<FileSelectionPage>().Single().Visible));
            // The first Next moves from the welcome page to the product page.
            wizard.Invoke(new Action(() => button("Next >").PerformClick()));
            // What discovery does on finding an installed product, which needs Windows Installer.
            wizard.Invoke(new Action(() => { wizard.EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.Next); button("Next >").PerformClick(); }));
            // The second Next, once enabled, reaches the file selection page.
            Assert.True(onFilePage());

            // A UNC name without a share is no path that Path.GetFullPath accepts.
            wizard.Invoke(new Action(() => wizard.Controls.Find("textBoxFilename", true)[0].Text = "//diag.zip"));
            // BeginInvoke is needed because the click opens a modal message box that keeps the
            // handler running; Invoke would wait for the handler, and the box would never be
            // answered.
            wizard.BeginInvoke(new Action(() => button("Next >").PerformClick()));
            // Ui.Answer finds the open message box and closes it with OK, which lets the click
            // handler return.
            Ui.Answer(f => f.GetType().Name.Contains("MessageBox"), DialogResult.OK);
            // After the warning the wizard stays on the file page instead of moving on.
            Assert.True(onFilePage());

            wizard.Invoke(new Action(() => button("Cancel").PerformClick()));
            Assert.True(ui.Join(10000));
        }

        /// <summary>
        /// Yields every control below the given one, depth first, each parent before its children.
        /// It runs lazily, so it must be enumerated on the UI thread.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
