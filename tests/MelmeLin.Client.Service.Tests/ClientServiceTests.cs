/*
 * Runs the client service against a local server built from XML data and drives each job through
 * control-service calls. The tests then check the server's recorded calls, its notifications and
 * the files the service writes. The Service builders turn a workstation, a profile with optional
 * values and the steps of a workstation sync into EapServerData, and set every monitor's start
 * delay and wait period; Step builds one sync step. StartAuthenticated must come first in any test
 * that needs the server's data, because it fails at once unless the workstation is authenticated
 * right after Start. Each test disposes the service through using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Updater;
using MelmeLin.Transport;
using SYRERIX.Common.Host;
using Xunit;

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>
    /// The client service (050 with 046, 047, 049, 051, 075 and 069's handlers) against the
    /// stand-in EAP server, each job through the control service the tray UI calls.
    /// </summary>
    public class ClientServiceTests
    {
        /// <summary>
        /// The service with the server's data (this workstation, a profile, the steps of a
        /// workstation sync) and short monitor periods; the monitors start 5 s after the service,
        /// when the workstation has logged on through the control service as the tray UI does.
        /// </summary>
        private static ClientServiceProcess Service(params XElement[] syncSteps)
        {
            // Delegates with a 5 s monitor delay and no profile values, so the profile carries
            // only its id, code, name and target.
            return Service(5, new XElement[0], syncSteps);
        }

        /// <summary>
        /// monitorsStartAfter sets every monitor's start delay in seconds; profileValues become
        /// children of the CLIENT_POLICY profile and syncSteps children of the WorkstationSync
        /// action.
        /// </summary>
        internal static ClientServiceProcess Service(int monitorsStartAfter, XElement[] profileValues, params XElement[] syncSteps)
        {
            // The workstation is named after the machine running the test through
            // Helpers.GetWorkStationFullName, and its AccountId 7 is what the authentication test
            // expects back from GetWorkstationAccountId.
            var data = new XElement("EapServerData",
                new XElement("Workstation", new XAttribute("Name", Helpers.GetWorkStationFullName()), new XAttribute("AccountId", 7),
                    new XAttribute("ExternalId", "S-1-5-21-1000"), new XAttribute("AccountSystem", "LOCAL")),
                new XElement("Profile", new XAttribute("Id", 1), new XAttribute("Code", "CLIENT_POLICY"), new XAttribute("Name", "Client policy"), new XAttribute("For", "Workstation"), profileValues),
                new XElement("Action", new XAttribute("Type", "WorkstationSync"), syncSteps));
            var settings = new Dictionary<string, string>();
            // Every monitor gets the same start delay and a 1 s wait; the update monitor's wait is
            // overridden just below, so that line must stay after this loop.
            foreach (string monitor in new[] { "Notification", "Profile", "Workstation", "Update" })
            {
                settings["Dispatcher." + monitor + "MonitorWaitBeforeStart"] = monitorsStartAfter.ToString();
                settings["Dispatcher." + monitor + "MonitorWaitTimeout"] = "1";
            }
            // A manual update check is not followed by a scheduled pass (which drops its result
            // when the profile schedules none) before the test reads it.
            settings["Dispatcher.UpdateMonitorWaitTimeout"] = "60";
            // With a part size of 3, the notification test's four notifications go out in two
            // batches: 3, then 1.
            settings["Dispatcher.NotificationMonitorPartSize"] = "3";
            // 3600 s is far beyond the length of any test here.
            settings["Dispatcher.ProfileMonitorScheduleInterval"] = "3600";
            return new ClientServiceProcess(data, settings);
        }

        /// <summary>
        /// Properties become attributes of the Command element, e.g.
        /// Step("EnumCryptoDeviceObjectsCommand") gives a Step holding one Command whose Type is
        /// that name.
        /// </summary>
        private static XElement Step(string command, params XAttribute[] properties)
        {
            return new XElement("Step", new XElement("Command", new XAttribute("Type", command), properties));
        }

        /// <summary>
        /// Authentication is asserted straight after Start without waiting, so an unreachable
        /// server fails the calling test here.
        /// </summary>
        internal static void StartAuthenticated(ClientServiceProcess service)
        {
            service.Start();
            Assert.Equal(EAuthState.Authenticated, service.Call(c => c.WorkstationAuthState()));
        }

        [Fact]
        public void StartsStopsAndReportsItsStatus()
        {
            using (var service = Service())
            {
                service.Start();
                Assert.Equal("Default", service.Call(c => c.GetInstanceName()));
                service.Call(c => c.Stop());
                // The stopped status is read directly after Stop, while the restart is checked
                // through service.Assert with a failure message.
                Assert.Equal(EComponentStatus.cesInitialized, service.Call(c => c.GetStatus()));
                service.Call(c => c.Start());
                service.Assert(() => service.Call(c => c.GetStatus()) == EComponentStatus.cesStarted, "not started again");
            }
        }

        [Fact]
        public void AuthenticatesTheWorkstationOnceTheServerIsUp()
        {
            // The monitors stay idle: their failed calls would turn the proxy to Windows logon,
            // which the stand-in server refuses.
            using (var service = Service(60, new XElement[0]))
            {
                // The server is stopped before the service starts, so the first state is
                // NotAuthenticated and there is no account id yet.
                service.StopServer();
                service.Start();
                Assert.Equal(EAuthState.NotAuthenticated, service.Call(c => c.WorkstationAuthState()));
                Assert.Null(service.Call(c => c.GetWorkstationAccountId()));

                // Once the server is back, the same calls report Authenticated and the AccountId 7
                // from the server data.
                service.StartServer();
                Assert.Equal(EAuthState.Authenticated, service.Call(c => c.WorkstationAuthState()));
                Assert.Equal(7, service.Call(c => c.GetWorkstationAccountId()));
            }
        }

        [Fact]
        public void QueuesPersistsAndSendsNotificationsInBatches()
        {
            using (var service = Service())
            {
                StartAuthenticated(service);
                string[] sent = { "first", "second", "third" };
                // Each notification carries the CLIENT_UI category; the CLIENT_SERVICE one checked
                // below comes from the service itself.
                service.Call(c => c.AddNotifications(sent.Select(d => new Notification { EventCategotyCode = EventCategoriesMap.CLIENT_UI, Description = d }).ToArray()));
                // Kept in the store file until the server has them (batches of 3: the service's
                // start notification and two of these, then the third).
                string store = Directory.GetFiles(Path.Combine(service.Folder, "data"), "NotificationStore.xml", SearchOption.AllDirectories).Single();
                // This is read straight after AddNotifications, before the notification monitor's
                // first pass 5 s after start.
                Assert.Contains("third", File.ReadAllText(store));
                // The test first waits until the server holds all three descriptions and the
                // service's CLIENT_SERVICE notification, then until the store no longer holds the
                // last one.
                service.Assert(() => sent.All(d => service.Server.Notifications.Any(n => n.Description == d))
                    && service.Server.Notifications.Any(n => n.EventCategotyCode == EventCategoriesMap.CLIENT_SERVICE), "not sent");
                service.Assert(() => !File.ReadAllText(store).Contains("third"), "not removed");
            }
        }

        [Fact]
        public void DownloadsTheWorkstationProfiles()
        {
            using (var service = Service())
            {
                StartAuthenticated(service);
                // SequenceEqual compares in order, so the workstation must have exactly the one
                // CLIENT_POLICY profile from the server data.
                service.Assert(() => service.Call(c => c.GetWorkstationProfiles()).Select(p => p.Code).SequenceEqual(new[] { "CLIENT_POLICY" }), "no profiles");
            }
        }

        [Fact]
        public void SynchronizesTheWorkstationThroughTheHandlersOfEachCommand()
        {
            using (var service = Service(
                Step("EnumCertificateObjectsCommand", new XAttribute("Stores", (int)CertificateObjectStore.Machine)),
                Step("EnumCryptoDeviceObjectsCommand")))
            {
                StartAuthenticated(service);
                // The test waits for the sync's FinishAction, then takes one snapshot of
                // ServerCalls so both result checks read the same list.
                service.Assert(() => service.ServerCalls.Any(c => c.EndsWith("FinishAction WorkstationSync")), "no sync");
                string[] calls = service.ServerCalls;
                Assert.Contains(calls, c => c.EndsWith("Results EnumCertificateObjectsCommandResult"));
                Assert.Contains(calls, c => c.EndsWith("Results EnumCryptoDeviceObjectsCommandResult"));
            }
        }

        [Fact]
        public void RelaysAWorkstationCommandToTheUserSessionAndTakesItsResult()
        {
            // The service waits for the user's agent up to 2 minutes; its answer ends the wait.
            using (var service = Service(Step("ReadCertificateObjectsCommand", new XAttribute("Store", (int)CertificateObjectStore.User),
                new XAttribute("UserName", "alice"), new XAttribute("SyncUserCertificatesAgentWaitTimeout", 2))))
            {
                StartAuthenticated(service);
                WorkstationCommand command = null;
                Guid correlationId = Guid.Empty;
                // The lambda assigns correlationId, so it holds the value from the call that
                // finally returned the command.
                service.Assert(() => (command = service.Call(c => c.GetWorkstationCommand("alice", out correlationId))) != null, "no command");
                // A request for another user gets no command; only the user named in the step
                // receives it.
                Assert.Null(service.Call(c => c.GetWorkstationCommand("bob", out _)));
                Assert.Equal("alice", ((ReadCertificateObjectsCommand)command).UserName);

                DateTime answered = DateTime.Now;
                // The result goes back with the correlationId taken with the command, which ties
                // it to the waiting request.
                service.Call(c => c.SendWorkstationCommandResult(new ReadCertificateObjectsCommandResult
                {
                    UserName = "alice",
                    InstalledCertificateObjectContents = new List<InstalledCertificateObjectContent>()
                }, correlationId));
                service.Assert(() => service.ServerCalls.Any(c => c.EndsWith("Results ReadCertificateObjectsCommandResult")), "no result");
                // 30 s is well under the 2-minute wait, so passing here means the answer, not
                // expiry, sent the result.
                Assert.True(DateTime.Now - answered < TimeSpan.FromSeconds(30));
            }
        }

        [Fact]
        public void DownloadsTheUpdateOfTheProfileAndRefusesAPackageWithAnotherCheckSum()
        {
            // A unique temp folder keeps the packages apart from earlier runs; it is deleted only
            // after the service is disposed.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "packages-" + Guid.NewGuid().ToString("N"))).FullName;
            string bad = Directory.CreateDirectory(Path.Combine(dir, "bad")).FullName, good = Directory.CreateDirectory(Path.Combine(dir, "good")).FullName;
            File.WriteAllText(Path.Combine(bad, "client.msi"), "tampered");
            File.WriteAllText(Path.Combine(good, "client.msi"), "package");
            // Both locations carry the good file's checksum, so the first-listed bad location
            // offers content that does not match and must be refused.
            string checkSum = Helpers.CalculateCheckSum(Path.Combine(good, "client.msi"));
            var packages = new PackageLocations(new[] { bad, good }.Select(p => new PackageLocation
                { Path = p, Package_X64 = "client.msi", Package_X86 = "client.msi", CheckSum_X64 = checkSum, CheckSum_X86 = checkSum }));
            using (var service = Service(5, new[]
            {
                new XElement("Value", new XAttribute("Code", "EnableClientUpdate"), new XAttribute("Type", "Boolean"), "true"),
                new XElement("Value", new XAttribute("Code", "BinaryVersion"), "99.0.0.0"),
                new XElement("Value", new XAttribute("Code", "Packages"), SerializationHelpers.Serialize(packages))
            }))
            {
                StartAuthenticated(service);
                UpdateInfo info = null;
                // CheckUpdates starts a manual check; GetUpdateInfo is then polled until it
                // reports a required update.
                service.Call(c => c.CheckUpdates());
                service.Assert(() => (info = service.Call(c => c.GetUpdateInfo())) != null && info.UpdateRequired, "no update");
                Assert.Equal("99.0.0.0", info.Version);
                // Reading "package" proves the file came from the good location, not the
                // first-listed bad one.
                Assert.Equal("package", File.ReadAllText(info.Package));
                // The downloaded copy is removed on its own, apart from the deletion of dir.
                File.Delete(info.Package);
            }
            Directory.Delete(dir, true);
        }
    }
}
