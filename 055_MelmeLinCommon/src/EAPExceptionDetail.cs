using System.Runtime.Serialization;

namespace MelmeLin.Common
{
    /// <summary>
    /// Fault detail that carries an EAPException across WCF: its code (ID), message and argument.
    /// </summary>
    [DataContract]
    public class EAPExceptionDetail
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public object Arg { get; set; }
    }
}
