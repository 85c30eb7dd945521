/*
 * Runs the client service against a server that holds only a workstation and a profile, and covers
 * two behaviours. The first is how the notification store and monitor handle a notification the
 * server refuses, or a server that is down. The second is when the update monitor checks by itself
 * on the profile's daily schedule. Service builds the data and settings, Notifications builds
 * notifications in which the description "refused" has no category, and Store reads the single
 * store file. Each test starts the service itself and asserts authentication before acting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Transport;
using Xunit;

// Every test starts the service and the stand-in server; they share Mono's registry and the
// update folder, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>
    /// The service's notifications the server takes only in part or not at all (server down), and
    /// the update schedule of the workstation profile it downloads.
    /// </summary>
    public class NotificationAndScheduleTests
    {
        /// <summary>
        /// Unlike the service tests' builder, this one gives no WorkstationSync action, and its
        /// part size of 10 puts any three notifications in one batch.
        /// </summary>
        private static ClientServiceProcess Service(params XElement[] profileValues)
        {
            var data = new XElement("EapServerData",
                new XElement("Workstation", new XAttribute("Name", Helpers.GetWorkStationFullName()), new XAttribute("AccountId", 7),
                    new XAttribute("ExternalId", "S-1-5-21-1000"), new XAttribute("AccountSystem", "LOCAL")),
                new XElement("Profile", new XAttribute("Id", 1), new XAttribute("Code", "CLIENT_POLICY"), new XAttribute("Name", "Client policy"), new XAttribute("For", "Workstation"), profileValues));
            var settings = new Dictionary<string, string> { { "Dispatcher.NotificationMonitorPartSize", "10" }, { "Dispatcher.ProfileMonitorScheduleInterval", "3600" } };
            foreach (string monitor in new[] { "Notification", "Profile", "Workstation", "Update" })
            {
                settings["Dispatcher." + monitor + "MonitorWaitBeforeStart"] = "5";
                settings["Dispatcher." + monitor + "MonitorWaitTimeout"] = "1";
            }
            return new ClientServiceProcess(data, settings);
        }

        private static Notification[] Notifications(params string[] descriptions)
        {
            // A notification without an event category is refused by the stand-in server.
            return descriptions.Select(d => new Notification { EventCategotyCode = d == "refused" ? null : EventCategoriesMap.CLIENT_UI, Description = d }).ToArray();
        }

        /// <summary>
        /// Single fails the test unless exactly one NotificationStore.xml exists under the data
        /// folder.
        /// </summary>
        private static string Store(ClientServiceProcess service)
        {
            return File.ReadAllText(Directory.GetFiles(Path.Combine(service.Folder, "data"), "NotificationStore.xml", SearchOption.AllDirectories).Single());
        }

        [Fact]
        public void SendsWhatTheServerAcceptsAfterARefusedNotificationAndDropsTheRefusedOne()
        {
            using (var service = Service())
            {
                service.Start();
                Assert.Equal(EAuthState.Authenticated, service.Call(c => c.WorkstationAuthState()));
                // One batch: the server keeps "before" and refuses "refused"; "after" goes later.
                service.Call(c => c.AddNotifications(Notifications("before", "refused", "after")));
                // Waiting for "after" first means the batch holding the refused notification has
                // been handled before the other checks run.
                service.Assert(() => service.Server.Notifications.Any(n => n.Description == "after"), "not sent after the refused one");
                Assert.Contains(service.Server.Notifications, n => n.Description == "before");
                Assert.DoesNotContain(service.Server.Notifications, n => n.Description == "refused");
                service.Assert(() => !Store(service).Contains("refused"), "the refused one is kept");
            }
        }

        [Fact]
        public void KeepsTheNotificationsWhileTheServerIsDown()
        {
            using (var service = Service())
            {
                // The server is stopped before Start, so every send fails and the notification
                // must stay in the store.
                service.StopServer();
                service.Start();
                Assert.Equal(EAuthState.NotAuthenticated, service.Call(c => c.WorkstationAuthState()));
                service.Call(c => c.AddNotifications(Notifications("offline")));
                // The monitor starts 5 s after the service and tries every second.
                Thread.Sleep(8000);
                // 8 s covers the 5 s start delay plus about three one-second tries.
                Assert.Contains("offline", Store(service));
            }
        }

        [Fact]
        public void ChecksForUpdatesAtTheTimeTheProfileSchedules()
        {
            // Every day at the first whole minute (UTC) that is at least 30 s away, from now on.
            DateTime now = DateTime.UtcNow, at = now.AddSeconds(90).AddTicks(-(now.AddSeconds(90).Ticks % TimeSpan.TicksPerMinute));
            var values = new List<XElement>
            {
                Value("EnableClientUpdate", "Boolean", "true"),
                Value("BinaryVersion", "String", "0.0.0.1"),
                Value("ScheduleCheckInterval", "Int32", "15"),
                Value("ScheduleStartDate", "DateTime", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                Value("ScheduleInstallHours", "Int32", at.Hour.ToString()),
                Value("ScheduleInstallMinutes", "Int32", at.Minute.ToString())
            };
            // All seven days are enabled, so the check falls on whatever day the test runs.
            values.AddRange(new[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" }.Select(d => Value("Schedule" + d, "Boolean", "true")));
            using (var service = Service(values.ToArray()))
            {
                service.Start();
                Assert.Equal(EAuthState.Authenticated, service.Call(c => c.WorkstationAuthState()));
                // Until 2 s before the scheduled minute, GetUpdateInfo must stay null every
                // second, which shows no check ran early.
                while (DateTime.UtcNow < at.AddSeconds(-2))
                {
                    Assert.Null(service.Call(c => c.GetUpdateInfo()));
                    Thread.Sleep(1000);
                }
                UpdateInfo info = null;
                service.Assert(() => (info = service.Call(c => c.GetUpdateInfo())) != null, "no check at " + at);
                // The info must not appear before at and must not be a manual check; Version and
                // NotificationInterval come back from BinaryVersion and ScheduleCheckInterval.
                Assert.True(DateTime.UtcNow >= at);
                Assert.False(info.IsManualCheck);
                Assert.Equal("0.0.0.1", info.Version);
                Assert.Equal(15, info.NotificationInterval);
            }
        }

        /// <summary>
        /// Every value carries a Type attribute, e.g. Value("ScheduleCheckInterval", "Int32",
        /// "15").
        /// </summary>
        private static XElement Value(string code, string type, string value)
        {
            return new XElement("Value", new XAttribute("Code", code), new XAttribute("Type", type), value);
        }
    }
}
