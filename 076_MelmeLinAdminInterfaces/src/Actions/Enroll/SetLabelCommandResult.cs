/*
 * Result of setting a label, carrying the applets returned after the change.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class SetLabelCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public ICollection<Applet> Applets { get; set; }
    }
}
