using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Common;
using MelmeLin.Transport;
using SYRERIX.Common.Host;
using Xunit;

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>
    /// The client service (050 with 046, 047, 049, 051, 075 and 069's handlers) against the
    /// stand-in EAP server, each job through the control service the tray UI calls.
    /// </summary>
    public class ClientServiceTests : IDisposable
    {
        private readonly ClientServiceProcess m_Service;

        public ClientServiceTests()
        {
            var data = new XElement("EapServerData",
                new XElement("Workstation", new XAttribute("Name", Helpers.GetWorkStationFullName()), new XAttribute("AccountId", 7),
                    new XAttribute("ExternalId", "S-1-5-21-1000"), new XAttribute("AccountSystem", "LOCAL")),
                new XElement("Profile", new XAttribute("Id", 1), new XAttribute("Code", "CLIENT_POLICY"), new XAttribute("Name", "Client policy"), new XAttribute("For", "Workstation")));
            m_Service = new ClientServiceProcess(data, new Dictionary<string, string>
            {
                { "Dispatcher.NotificationMonitorWaitTimeout", "1" },
                { "Dispatcher.NotificationMonitorPartSize", "2" },
                { "Dispatcher.ProfileMonitorWaitTimeout", "1" },
                { "Dispatcher.WorkstationMonitorWaitTimeout", "3600" },
                { "Dispatcher.UpdateMonitorWaitBeforeStart", "3600" }
            });
        }

        public void Dispose()
        {
            m_Service.Dispose();
        }

        [Fact]
        public void StartsStopsAndReportsItsStatus()
        {
            m_Service.Start();
            Assert.Equal("Default", m_Service.Call(c => c.GetInstanceName()));
            m_Service.Call(c => c.Stop());
            Assert.Equal(EComponentStatus.cesInitialized, m_Service.Call(c => c.GetStatus()));
            m_Service.Call(c => c.Start());
            m_Service.Assert(() => m_Service.Call(c => c.GetStatus()) == EComponentStatus.cesStarted, "not started again");
        }
    }
}
