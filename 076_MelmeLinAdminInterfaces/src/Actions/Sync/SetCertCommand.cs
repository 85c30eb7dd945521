/*
 * Sync command to install a certificate response into a key container. It names the provider, the
 * container, the key spec and the key id, says whether to make the container the default, and
 * holds a backup password.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SetCertCommand : SyncCommandBase
    {
        [DataMember]
        public string ProviderId { get; set; }

        [DataMember]
        public string CertResponse { get; set; }

        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public MelmeLin.Common.Crypto.KeySpecs KeySpec { get; set; }

        [DataMember]
        public string KeyId { get; set; }

        [DataMember]
        public bool SetDefaultContainer { get; set; }

        [DataMember]
        public string BackupPassword { get; set; }

        /// <summary>
        /// Appends each field to the base text and writes "null" for missing strings;
        /// BackupPassword is not included in the text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() +
                   string.Format(
                       "ProviderId: '{0}', ContainerName: '{1}', KeySpec: '{2}', KeyId: '{3}', SetDefaultContainer: '{4}' CertResponse: '{5}' ",
                       ProviderId ?? "null",
                       ContainerName ?? "null",
                       KeySpec,
                       KeyId ?? "null",
                       SetDefaultContainer,
                       CertResponse ?? "null");
        }
    }
}
