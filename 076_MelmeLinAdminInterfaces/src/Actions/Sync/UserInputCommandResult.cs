/*
 * Sync result carrying the input fields sent back for a UserInputCommand and whether the input was
 * cancelled.
 */
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class UserInputCommandResult : SyncCommandResultBase
    {

        [DataMember]
        public InputField[] Fields { get; set; }

        [DataMember] public bool Cancelled { get; set; }

        /// <summary>
        /// Appends the cancel flag and the fields, joined with ";" or shown as "null", to the base
        /// text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + string.Format("Cancelled: '{0}', Fields: '{1}'", Cancelled, Fields == null ? "null" : string.Join(";", Fields.Select(f => f.ToString())));
        }
    }
}
