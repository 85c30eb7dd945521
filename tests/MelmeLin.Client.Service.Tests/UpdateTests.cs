using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Updater;
using Xunit;

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>The update job after the check: the verified package handed to the updater (054).</summary>
    public class UpdateTests
    {
        [Fact]
        public void StartsTheUpdaterWithTheVerifiedPackage()
        {
            // A unique folder per run, removed at the end.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "packages-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "client.msi"), "package");
            // The checksum is taken from the file itself so the package passes verification; one
            // file serves both x64 and x86.
            string checkSum = Helpers.CalculateCheckSum(Path.Combine(dir, "client.msi"));
            var packages = new PackageLocations(new[] { new PackageLocation
                { Path = dir, Package_X64 = "client.msi", Package_X86 = "client.msi", CheckSum_X64 = checkSum, CheckSum_X86 = checkSum } });
            using (var service = ClientServiceTests.Service(5, new[]
            {
                new XElement("Value", new XAttribute("Code", "EnableClientUpdate"), new XAttribute("Type", "Boolean"), "true"),
                new XElement("Value", new XAttribute("Code", "BinaryVersion"), "99.0.0.0"),
                new XElement("Value", new XAttribute("Code", "Packages"), SerializationHelpers.Serialize(packages))
            }))
            {
                // UpdateInfo.TempPath (the package, the updater's copy) in the program's copy, not
                // in /usr/share: Dispatcher\UpdateMonitorTempDirectory of its registry (Mono's).
                string updater = Path.Combine(service.Folder, "Updater"), key = Directory.CreateDirectory(Path.Combine(service.Folder,
                    "registry", "LocalMachine", "software", "aladdin", "enterprise application platform client", "default", "dispatcher")).FullName;
                // Written before the service is started, so the service reads the temporary
                // directory from here.
                new XElement("values", new XElement("value", new XAttribute("name", "UpdateMonitorTempDirectory"), new XAttribute("type", "string"), updater))
                    .Save(Path.Combine(key, "values.xml"));
                ClientServiceTests.StartAuthenticated(service);
                service.Call(c => c.CheckUpdates());
                // Prepare and perform follow only once the update info reports an update required.
                service.Assert(() => service.Call(c => c.GetUpdateInfo())?.UpdateRequired == true, "no update");
                service.Call(c => c.PrepareUpdate());
                service.Call(c => c.PerformUpdate("tester"));

                // 054 from its copy in TempPath, in update mode: with no msiexec here, its uninstall
                // step fails and it waits for the answer of its progress window.
                string log = null;
                // Single needs exactly one log file; the lambda also keeps its path in log for the
                // lines below.
                service.Assert(() => File.ReadAllText(log = Directory.GetFiles(Path.Combine(updater, "Logs")).Single())
                    .Contains("Exception="), "the updater did not reach its uninstall step");
                // The process id is the second '_'-separated part of the log's file name, so
                // "x_1234_y" gives 1234; the updater is killed so it does not outlive the test.
                Process.GetProcessById(int.Parse(Path.GetFileNameWithoutExtension(log).Split('_')[1])).Kill();
                // The package path lies in the updater folder, so the package was copied there;
                // the user name is the one PerformUpdate received.
                Assert.Contains("Update mode: Package=" + Path.Combine(updater, "client.msi") + ", Version=99.0.0.0, Language=en-US, UserName=tester",
                    File.ReadAllText(log));
            }
            // Removed only after the service is disposed.
            Directory.Delete(dir, true);
        }
    }
}
