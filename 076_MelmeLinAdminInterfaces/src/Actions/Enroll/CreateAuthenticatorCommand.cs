/*
 * Enrollment command with no fields beyond those from EnrollCommandBase.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class CreateAuthenticatorCommand : EnrollCommandBase
    {
       
    }
}
