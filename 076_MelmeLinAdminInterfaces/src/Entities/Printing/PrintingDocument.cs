/*
 * Data contract that pairs a document's text and name with an exception detail field; all three
 * are settable and serialized.
 */
using System.Runtime.Serialization;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Printing
{
    [DataContract]
    public class PrintingDocument
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]        
        public System.ServiceModel.ExceptionDetail ExceptionDetail { get; set; }

        [DataMember]
        public string DocumentName { get; set; }
    }
}
