/*
 * Result of fingerprint enrollment, carrying the collection of applets returned with it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class EnrollFingerPrintsCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public ICollection<Applet> Applets { get; set; }
    }
}
