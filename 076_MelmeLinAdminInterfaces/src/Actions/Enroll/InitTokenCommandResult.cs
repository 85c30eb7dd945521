/*
 * Result of initializing a token, carrying the applets returned with it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class InitTokenCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public ICollection<Applet> Applets { get; set; }
    }
}
