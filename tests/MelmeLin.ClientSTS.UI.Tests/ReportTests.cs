using System;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The tray menu's last error, last sync report and balloon filter, and the workstation
    /// commands the client service relays to the tray (run under xvfb-run).
    /// </summary>
    public class ReportTests
    {
        private static string[] Calls(TrayClient client)
        {
            lock (client.Server.Calls)
                return client.Server.Calls.ToArray();
        }

        [Fact]
        public void AWorkstationCommandRelayedByTheServiceRunsInTheTrayAndItsResultReachesTheServer()
        {
            // The service waits for the user's agent up to 5 minutes: only the tray's answer ends the sync sooner.
            using (var client = new TrayClient(data => data.Elements("Action").First(a => (string)a.Attribute("Type") == "WorkstationSync").ReplaceNodes(new XElement("Step", new XElement("Command",
                new XAttribute("Type", "ReadCertificateObjectsCommand"), new XAttribute("Store", (int)CertificateObjectStore.User),
                new XAttribute("UserName", Environment.UserName), new XAttribute("SyncUserCertificatesAgentWaitTimeout", 5))))))
            {
                TrayClient.WaitFor(() => Calls(client).Any(c => c.EndsWith("FinishAction WorkstationSync")), "the sync did not finish");
                Assert.Contains(Calls(client), c => c.EndsWith("Results ReadCertificateObjectsCommandResult"));
            }
        }
    }
}
