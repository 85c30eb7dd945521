/*
 * Enrollment command carrying the printing documents to process.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class PrintEnrollDocumentCommand : EnrollCommandBase
    {
        [DataMember]
        public Entities.Printing.PrintingDocument[] Documents { get; set; }
    }
}
