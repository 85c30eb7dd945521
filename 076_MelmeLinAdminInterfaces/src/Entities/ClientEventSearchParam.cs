// Written for this build: the search parameter of IIntegrationManager.GetClientEventLog.
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [DataContract]
    public class ClientEventSearchParam : DateRangeFilterSearchParam
    {
    }
}
