/*
 * Base for enrollment commands; it adds the enrolling applet's global id to TokenCommand.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class EnrollCommandBase : TokenCommand
    {
        [DataMember]
        public String EnrollingAppletGlobalId { get; set; }
    }
}
