/*
 * Enrollment command asking for the enrollment context, with inherited fields only.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class GetEnrollContextCommand : EnrollCommandBase
    {
    }
}
