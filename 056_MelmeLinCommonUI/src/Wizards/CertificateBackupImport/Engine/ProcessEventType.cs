/*
 * Event kinds reporting that a process started, succeeded or failed.
 */
namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine
{
    public enum ProcessEventType
    {
        Start,
        Success,
        Error,
    }
}
