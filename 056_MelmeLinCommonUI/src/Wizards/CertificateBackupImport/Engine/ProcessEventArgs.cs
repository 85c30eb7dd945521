/*
 * Event data that holds only the kind of process event raised.
 */
using System;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine
{

    public class ProcessEventArgs : EventArgs
    {
        public ProcessEventType EventType;

    }

}
