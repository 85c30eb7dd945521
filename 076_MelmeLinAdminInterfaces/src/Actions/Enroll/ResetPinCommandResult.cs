/*
 * Result of a PIN reset; it adds no fields to its base.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class ResetPinCommandResult : EnrollCommandResultBase
    {
    }
}
