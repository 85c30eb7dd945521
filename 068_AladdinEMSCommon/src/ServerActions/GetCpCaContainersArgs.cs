/*
 * Arguments for reading CP CA containers with a CpCa20Config; OperationName returns the fixed
 * string "EMS_CA_READ".
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetCpCaContainersArgs : ServerActionArgsBase
    {
        [DataMember]
        public CpCa20Config CpCa20Config { get; set; }

        public override string OperationName { get { return "EMS_CA_READ"; } }
    }
}
