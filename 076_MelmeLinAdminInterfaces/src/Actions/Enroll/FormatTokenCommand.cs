/*
 * Enrollment command to format a token, with no fields beyond its base.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class FormatTokenCommand : EnrollCommandBase
    {
    }
}
