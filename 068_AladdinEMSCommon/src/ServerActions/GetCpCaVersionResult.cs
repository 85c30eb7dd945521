/*
 * Reply carrying the CA version read for a GetCpCaVersionArgs request.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetCpCaVersionResult : ServerActionResultBase
    {
        [DataMember]
        public CpCaVersion Version { get; set; }
    }
}
