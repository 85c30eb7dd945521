/*
 * Request for the version of the CA described by a CpCaConfig, under the EMS_CA_READ operation
 * name.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetCpCaVersionArgs : ServerActionArgsBase
    {
        [DataMember]
        public CpCaConfig CaConfig { get; set; }
        public override string OperationName { get { return "EMS_CA_READ"; } }
    }
}
