/*
 * Request for unique user keys held by the CA described by a CpCa20Config, under the EMS_CA_READ
 * operation name.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetUniqueUserKeysArgs : ServerActionArgsBase
    {
        [DataMember]
        public CpCa20Config CaConfig { get; set; }
        public override string OperationName
        {
            get { return "EMS_CA_READ"; }
        }

    }
}
