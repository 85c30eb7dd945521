/*
 * Result reporting that a read-token command failed, with that command and its error text.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class ErrorReadTokenCommandResult : ReadTokenCommandResultBase
    {
        [DataMember]
        public ReadTokenCommandBase Command { get; set; }

        [DataMember]
        public string ErrorInfo { get; set; }

        /// <summary>
        /// A null ErrorInfo prints as 'null', and the base class's own text follows after the
        /// trailing comma.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Error result of '{0}'. ErrorInfo: '{1}', ", this.Name, this.ErrorInfo ?? "null") + base.ToString();
        }
    }
}
