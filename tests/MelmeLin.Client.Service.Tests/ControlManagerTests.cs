using Xunit;

namespace MelmeLin.Client.Service.Tests
{
    /// <summary>The control service (046's ControlManager) of the running client service.</summary>
    public class ControlManagerTests
    {
        [Fact]
        public void InstanceIdIsTheServicesGuid()
        {
            using (var service = ClientServiceTests.Service(5, new System.Xml.Linq.XElement[0]))
            {
                service.Start();
                Assert.Matches(@"^\{[0-9a-f-]{36}\}$", service.Call(c => c.GetInstanceID()));
            }
        }
    }
}
