/*
 * Sync command asking for user input through a titled set of input fields.
 */
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class UserInputCommand : SyncCommandBase
    {
        [DataMember]
        public InputField[] Fields { get; set; }

        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Joins the fields with ";" using each field's own ToString, or shows "null" when there is
        /// no array.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + string.Format("Title: '{0}', Fields: '{1}'", Title ?? "null", Fields == null ? "null" : string.Join(";", Fields.Select(f => f.ToString())));
        }
    }
}
