using System.Runtime.Serialization;

namespace MelmeLin.Common
{
    /// <summary>
    /// Fault detail of a security failure of the client manager service (its error code, message and argument).
    /// </summary>
    [DataContract]
    public class ClientSecurityExceptionDetail : EAPExceptionDetail
    {
    }

    /// <summary>
    /// Fault detail of a transport failure of the client manager service (its error code).
    /// </summary>
    [DataContract]
    public class ClientTransportExceptionDetail
    {
        [DataMember]
        public string Code { get; set; }
    }
}
