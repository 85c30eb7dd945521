// Written for this build: the fault detail that IIntegrationManager names for its transport faults.
using System.Runtime.Serialization;
using SYRERIX.Common.Net35Extensions;

namespace MelmeLin.Admin.Interfaces
{
    [DataContract]
    public class AdminTransportExceptionDetail : ServiceExceptionDetail
    {
    }
}
