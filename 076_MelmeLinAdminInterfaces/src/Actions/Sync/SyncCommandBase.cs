/*
 * Base for sync commands, naming the connector and the token by string id and internal object id.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SyncCommandBase : TokenCommand
    {
        [DataMember]
        public string ConnectorId { get; set; }

        [DataMember]
        public string TokenId { get; set; }

        [DataMember]
        public int TokenObjectInternalId { get; set; }

        /// <summary>
        /// Gives the runtime type name, so each subclass reports its own name without overriding
        /// this. It is excluded from serialization.
        /// </summary>
        [IgnoreDataMember]
        public override string Name => GetType().Name;

        /// <summary>
        /// Ends with ", " so that subclasses can append their fields. A null ConnectorId prints as
        /// empty text, while a null TokenId prints as "null".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: '{0}', ConnectorId: '{1}', TokenId: '{2}',  TokenObjectInternalId: '{3}', ", Name, ConnectorId, TokenId ?? "null", TokenObjectInternalId);
        }
    }
}
