/*
 * Result reporting that a sync command failed, holding the command, the error text and an
 * exception id that starts as null.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class ErrorSyncCommandResult : SyncCommandResultBase
    {
        public ErrorSyncCommandResult()
        {
            ExceptionID = null;
        }

        [DataMember]
        public SyncCommandBase Command { get; set; }

        [DataMember]
        public string ErrorInfo { get; set; }

        /// <summary>
        /// Returns the failed command's Name, which SyncCommandBase gives as its runtime type name,
        /// such as "SetCertCommand". Command must be non-null both here and in ToString.
        /// </summary>
        [IgnoreDataMember]
        public override string Name => Command.Name;

        [DataMember]
        public string ExceptionID { get; set; }

        public override string ToString()
        {
            return string.Format("Error result of '{0}'. ErrorInfo: '{1}', ", Name, ErrorInfo ?? "null") + base.ToString();
        }     
    }
}
