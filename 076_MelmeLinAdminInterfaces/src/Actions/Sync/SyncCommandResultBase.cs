/*
 * Base for sync results, naming the connector and the token by string id and internal object id.
 */
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SyncCommandResultBase : TokenCommandResult
    {
        [DataMember]
        public string ConnectorId { get; set; }

        [DataMember]
        public string TokenId { get; set; }

        [DataMember]
        public int TokenObjectInternalId { get; set; }

        /// <summary>
        /// By default Name is the runtime type name, such as "SetCertCommandResult".
        /// ErrorSyncCommandResult overrides it to report the failed command's name instead.
        /// </summary>
        [IgnoreDataMember]
        public override string Name => GetType().Name;

        /// <summary>
        /// Ends with ", " so that subclasses can append their fields. A null ConnectorId prints as
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: '{0}', ConnectorId: '{1}', TokenId: '{2}', TokenObjectInternalId: '{3}', ", Name, ConnectorId, TokenId ?? "null", TokenObjectInternalId);
        }
    }
}
