/*
 * Echoes a delete request back with its outcome: a status, an optional error message and a user
 * name.
 */
using System;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    [DataContract]
    public class DeleteCertificateObjectResult : DeleteCertificateObject
    {
        internal DeleteCertificateObjectResult() { }

        /// <summary>
        /// Copies Store, Thumbprint and TokenObjectId from the request but not File. File therefore
        /// stays null unless it is set afterwards.
        /// </summary>
        public DeleteCertificateObjectResult(DeleteCertificateObject request, DeleteCertificateObjectStatus status) {
            Store = request.Store;
            Thumbprint = request.Thumbprint;
            TokenObjectId = request.TokenObjectId;
            Status = status;
        }

        public DeleteCertificateObjectResult(DeleteCertificateObject request, DeleteCertificateObjectStatus status, Exception error) :
            this(request, status) {

                // Only the exception's Message is kept, so the stack trace and inner exceptions
                // are not transported. A null error throws NullReferenceException here.
                Error = error.Message;
        }

        [DataMember]
		public DeleteCertificateObjectStatus Status { get; set; }

		[DataMember]
		public string Error { get;set; }

        /// <summary>
        /// Имя файла, из которого был удален сертификат.
        /// </summary>
        [DataMember]
        public new string File { get { return base.File; } set { base.File = value; } }

        [DataMember]
        public string UserName { get; set; }
    }
}
