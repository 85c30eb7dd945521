/*
 * Reply carrying the array of unique user key records returned for that CA.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetUniqueUserKeysResult : ServerActionResultBase
    {
        [DataMember]
        public UniqueUserKeyInfo[] UniqueUserKeys { get; set; }
    }
}
