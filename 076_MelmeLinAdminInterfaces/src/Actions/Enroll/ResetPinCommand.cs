/*
 * Enrollment command to reset a PIN, with inherited fields only.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class ResetPinCommand : EnrollCommandBase
    {
    }
}
