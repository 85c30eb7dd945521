/*
 * List of input fields with a collection data contract and XML round-tripping through
 * SerializationHelpers.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Common;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.UserInput {
    /// <summary>Контракт, описывающий всего лишь List<InputField>.</summary>
    [CollectionDataContract]
    public class InputFields : List<InputField> {
        public InputFields() {}

        public InputFields(IEnumerable<InputField> fields) : base(fields) {}

        public string ToXml() {
            return SerializationHelpers.Serialize(this);
        }

        public static InputFields FromXml(string xml) {
            // The input goes through the null-or-empty check before any parsing is attempted.
            SYRERIX.Common.Helpers.CheckNullOrEmpty(xml, "Xml");
            return SerializationHelpers.Deserialize<InputFields>(xml);
        }

        public override string ToString() {
            // Reports only the item count, e.g. Count:'3'.
            return string.Format("Count:'{0}'", Count);
        }
    }
}
