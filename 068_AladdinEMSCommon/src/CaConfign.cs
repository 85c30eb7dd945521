/*
 * Data contracts for CA connection settings: an abstract base with adapter id, URL, sign type and
 * certificate search parameters, and one subclass per CA kind adding its own fields. All use the
 * same contract namespace, and each subclass's ToString builds a one-line summary that starts with
 * its runtime type name.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace Aladdin.EMS.Common
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public abstract class CaConfig
    {
        [DataMember]
        public String AdapterId { get; set; }

        [DataMember]
        public String Url { get; set; }

        [DataMember]
        public SignType SignType { get; set; }

        [DataMember]
        public CertificateSearchParams CertificateSearchParams { get; set; }

    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class MsCaConfig : CaConfig
    {
        /// <summary>
        /// AdapterId is not shown; GetType().Name prints the actual class, so a subclass without
        /// its own override still prints its own name.
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0}, Url:'{1}', CertSearchParams:'{2}', SignType: '{3}'",
                GetType().Name, Url, CertificateSearchParams, SignType);
        }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class CpCaConfig : CaConfig
    {
        [DataMember]
        public int SoapTimeout { get; set; }

        public override String ToString()
        {
            return String.Format("{0}, Url:'{1}', CertSearchParams:'{2}', Timeout:'{3}', SignType: '{4}'",
                GetType().Name, Url, CertificateSearchParams, SoapTimeout.ToString(), SignType);
        }
    }

    /// <summary>
    /// Derives from CpCaConfig, so it inherits SoapTimeout; its ToString lists the base fields
    /// itself instead of calling base.ToString.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class CpCa20Config : CpCaConfig
    {
        [DataMember]
        public String FolderId { get; set; }

        [DataMember]
        public String KeyDefId { get; set; }

        [DataMember]
        public String DisabledFolderId { get; set; }

        [DataMember]
        public String AuthorityId { get; set; }

        [DataMember]
        public String SearchFolderId { get; set; }

        [DataMember]
        public bool SearchNestedFolders { get; set; }

        public override String ToString()
        {
            return String.Format("{0}, Url:'{1}', CertSearchParams:'{2}', Timeout:'{3}', FolderId:'{4}', AuthorityId:'{5}', DisabledFolderId: '{6}', SignType: '{7}', KeyDefId: '{8}', " +
                "SearchFolderId: '{9}', SearchNestaedFolders: '{10}'",
                GetType().Name, Url, CertificateSearchParams, SoapTimeout.ToString(), FolderId, AuthorityId, DisabledFolderId, SignType, KeyDefId,
                SearchFolderId, SearchNestedFolders);
        }
    }


    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class ViPNetCaConfig : CaConfig
    {
        /// <summary>
        /// Separate from CpCaConfig.SoapTimeout because this class derives straight from CaConfig;
        /// its summary omits all three search-parameter properties.
        /// </summary>
        [DataMember]
        public int SoapTimeout { get; set; }

        [DataMember]
        public CertificateSearchParams SignCertificateSearchParams { get; set; }

        [DataMember]
        public CertificateSearchParams AuthCertificateSearchParams { get; set; }

        public override String ToString()
        {
            return String.Format("{0}, Url:'{1}', Timeout:'{2}', SignType: '{3}'",
                GetType().Name, Url, SoapTimeout, SignType);
        }
    }
}
