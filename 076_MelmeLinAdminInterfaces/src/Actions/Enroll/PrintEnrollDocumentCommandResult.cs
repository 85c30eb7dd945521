/*
 * Result of printing enrollment documents; it adds no fields.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class PrintEnrollDocumentCommandResult : EnrollCommandResultBase
    {
    }
}
