/*
 * Data contract that identifies one certificate to delete on a workstation. It gives the store
 * number, thumbprint, token object id and the file the certificate was removed from.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    [DataContract]
    public class DeleteCertificateObject : ICertificateObjectIdentifier
    {
        [DataMember]
        public int Store { get; set; }

        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public int TokenObjectId { get; set; }

        /// <summary>
        /// Имя файла, из которого удален сертификат. 
        /// </summary>
        [DataMember]
        public string File { get; set; }
    }
}
