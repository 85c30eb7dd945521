/*
 * Carries the details of one certificate import event: its type, plus an optional thumbprint,
 * object id, message, exception and source description.
 */
using System;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine
{
    public class ImportEventArgs : EventArgs
    {
        public ImportEventType EventType;
        public string Thumbprint = null;
        public int? CertificateObjectId = null;
        public string Message = null;
        public Exception Exception = null;

        public string SourceCertDescr;
    }

}
