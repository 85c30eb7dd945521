/*
 * Enrollment command for fingerprints, with a flag saying whether reconnection is needed.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class EnrollFingerPrintsCommand : EnrollCommandBase
    {
        [DataMember]
        public bool NeedReconnection { get; set; }
    }
}
