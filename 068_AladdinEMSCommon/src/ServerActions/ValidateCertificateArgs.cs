/*
 * Arguments carrying a certificate as raw bytes for validation; OperationName returns
 * "EMS_CA_READ", the same string the container read request uses.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.Journaling;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class ValidateCertificateArgs : ServerActionArgsBase
    {
        public override string OperationName { get { return "EMS_CA_READ"; } }

        [DataMember]
        public byte[] CertificateBody { get; set; }
    }
}
