/*
 * Result that carries the containers read, as an array of Container from the account-system
 * library.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Common.AccountSystem;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetCpCaContainersResult : ServerActionResultBase
    {
        [DataMember]
        public Container[] Containers { get; set; }
    }
}
