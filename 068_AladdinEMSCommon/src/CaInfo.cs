/*
 * Plain data contracts describing a CA adapter and a CA instance; CAInfo can turn its Config
 * string into an MsCaConfig.
 */
using System;
using System.Runtime.Serialization;

namespace Aladdin.EMS.Common
{
    [DataContract]
    public class CaAdapterInfo
    {
        [DataMember]
        public String AdapterId { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String Description { get; set; }
    }

    [DataContract]
    public class CAInfo
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String Computer { get; set; }

        [DataMember]
        public String Config { get; set; }

        public override String ToString()
        {
            return Name;
        }

        /// <summary>
        /// Builds a fresh MsCaConfig on each call, with Config as its Url and a fixed AdapterId;
        /// SignType and CertificateSearchParams keep their defaults.
        /// </summary>
        public CaConfig GetCaConfig()
        {
            return new MsCaConfig()
            {
                Url = Config,
                AdapterId = "2922BBF7-1B21-4B83-ACB3-31D6E16E3213",
            };
        }
    }
}
