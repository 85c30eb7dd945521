/*
 * Enrollment command carrying the label to set.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class SetLabelCommand : EnrollCommandBase
    {
        [DataMember]
        public String Label { get; set; }
    }
}
