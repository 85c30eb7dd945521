// Stand-in for SYRERIX.Common.Net35Extensions.ServiceExceptionDetail (SYRERIX framework, not in the
// tree): the detail of a server fault (FaultException<ServiceExceptionDetail>), with the error ID.
using System.Runtime.Serialization;

namespace SYRERIX.Common.Net35Extensions
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.WCF")]
    public class ServiceExceptionDetail
    {
        /// <summary>Error ID (the ID of the server-side exception).</summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>Error text.</summary>
        [DataMember]
        public string Message { get; set; }
    }
}
