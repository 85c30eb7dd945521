/*
 * Result of formatting a token; it adds nothing to its base.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class FormatTokenCommandResult : EnrollCommandResultBase
    {
    }
}
