/*
 * Sync result carrying a token certificate. ToString wraps the certificate's text in braces, or
 * shows null when there is none.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SetCertCommandResult : SyncCommandResultBase
    {
        [DataMember]
        public TokenCertificate TokenCertificate { get; set; }

        public override string ToString()
        {
            return base.ToString() + string.Format("TokenCertificate: {{ {0} }}", this.TokenCertificate != null ? this.TokenCertificate.ToString() : "null");
        }
    }
}
