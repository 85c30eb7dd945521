/*
 * Enrollment result for a failed command, holding the command and its error text. Name is taken
 * from Command, so Command must be set before Name is read.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class ErrorCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public EnrollCommandBase Command { get; set; }

        [DataMember]
        public string ErrorInfo { get; set; }
       
        [IgnoreDataMember]
        public override string Name => Command.Name;
    }
}
