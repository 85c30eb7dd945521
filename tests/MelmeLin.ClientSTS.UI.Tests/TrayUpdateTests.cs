using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using MelmeLin.Common;
using MelmeLin.Common.Updater;
using Microsoft.Win32;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>The tray menu's check for updates and its update, which hands over to the updater (054).</summary>
    public class TrayUpdateTests
    {
        [Fact]
        public void ChecksForTheUpdateAndPerformsItInTheUpdatersProgressMode()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "packages-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "client.msi"), "package");
            string checkSum = Helpers.CalculateCheckSum(Path.Combine(dir, "client.msi"));
            string packages = SerializationHelpers.Serialize(new PackageLocations(new[] { new PackageLocation
                { Path = dir, Package_X64 = "client.msi", Package_X86 = "client.msi", CheckSum_X64 = checkSum, CheckSum_X86 = checkSum } }));
            // The workstation's one profile (the service's update check takes a single one) offers version 99.
            using (var client = new TrayClient(data =>
            {
                data.Elements("Profile").Where(p => (string)p.Attribute("For") == "Workstation").Remove();
                data.Add(new XElement("Profile", new XAttribute("Id", 1), new XAttribute("Code", "CLIENT_POLICY"), new XAttribute("Name", "Client policy"), new XAttribute("For", "Workstation"),
                    new XElement("Value", new XAttribute("Code", "EnableClientUpdate"), new XAttribute("Type", "Boolean"), "true"),
                    new XElement("Value", new XAttribute("Code", "BinaryVersion"), "99.0.0.0"),
                    new XElement("Value", new XAttribute("Code", "Packages"), packages)));
            }))
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Aladdin\Enterprise Application Platform Client\Default\Dispatcher"))
            {
                // The program's UpdateInfo.TempPath (this process's registry) is the service's.
                key.SetValue("UpdateMonitorTempDirectory", client.UpdaterFolder);
                string logs = Path.Combine(client.UpdaterFolder, "Logs");
                try
                {
                    TrayClientTests.Connected(client);
                    // The program asks at once after a check, which the service may not have done yet: then a second check.
                    client.Run(() => TrayClient.Click("menuCheckUpdate_Click"));
                    TrayClient.WaitFor(() => File.Exists(Path.Combine(client.UpdaterFolder, "client.msi")), "the service did not download the package");
                    client.Run(() => TrayClient.Click("menuCheckUpdate_Click"));
                    TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => TrayClient.Field<ToolStripMenuItem>("menuPerformUpdate").Tag != null)), "no update offered");
                    client.Run(() => TrayClient.Click("menuPerformUpdate_Click"));

                    // The program starts 054's progress mode and ends; the service starts its update mode,
                    // whose progress (its uninstall step fails: no msiexec) the progress window shows.
                    TrayClient.WaitFor(() => client.Run(() => TrayClient.Form == null), "the program did not end");
                    TrayClient.WaitFor(() => Directory.Exists(logs) && Directory.GetFiles(logs).Any(l => File.ReadAllText(l).Contains("Retry=True")), "no progress shown");
                    string progress = Directory.GetFiles(logs).Select(File.ReadAllText).Single(l => l.Contains("Progress mode:"));
                    Assert.Contains("Progress mode: Client=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelmeLin.ClientSTS.UI.exe") + ", Version=99.0.0.0, Language=ru", progress);
                }
                finally
                {
                    key.DeleteValue("UpdateMonitorTempDirectory");
                    foreach (string log in Directory.Exists(logs) ? Directory.GetFiles(logs) : new string[0])
                        Process.GetProcesses().FirstOrDefault(p => "Updater_" + p.Id + ".log" == Path.GetFileName(log))?.Kill();
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
