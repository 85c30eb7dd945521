/*
 * Gathers every section of a certificate template, each paired with an Is flag, and stores the
 * whole object as a string. CreateFrom reads it through SerializationHelpers and ToString writes
 * it back. UniqueUserKeyInfo is a separate small contract that pairs a key definition id with a
 * description for display.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;

namespace Aladdin.EMS.Common
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class TemplateInfo
    {
        public const String cUserProperty = "UserProperty";
        public const String cConst = "Const";

        /// <summary>
        /// A new instance has every Is flag false and every section present but empty, so readers
        /// can walk the sections without null checks.
        /// </summary>
        public TemplateInfo()
        {
            IsUserAttributes = false;
            IsSubjectDN = false;
            IsSubjectAltName = false;
            IsKeyUsage = false;
            IsExtKeyUsage = false;
            IsSignatureTool = false;
            IsCertificatePolicies = false;

            UserAttributes = new UserAttributesTemplate();
            SubjectDN = new SubjectTemplate();
            CertificatePolicies = new CertificatePoliciesTemplate();
            SignatureTool = new SignatureToolTemplate();
            SubjectAlternativeNames = new SubjectAltNamesTemplate();

            Rdns = new CertificateAuthorityRdn[0];

            KeyUsage = new KeyUsageTemplate();
            ExtendedKeyUsage = new ExtendedKeyUsageTemplate();
        }

        [DataMember]
        public String Oid { get; set; }

        [DataMember]
        public UserAttributesTemplate UserAttributes { get; set; }
        [DataMember]
        public CertificateAuthorityRdn[] Rdns { get; set; }
        [DataMember]
        public SubjectTemplate SubjectDN { get; set; }
        [DataMember]
        public SubjectAltNamesTemplate SubjectAlternativeNames { get; set; }
        [DataMember]
        public CertificatePoliciesTemplate CertificatePolicies { get; set; }
        [DataMember]
        public SignatureToolTemplate SignatureTool { get; set; }
        [DataMember]
        public KeyUsageTemplate KeyUsage { get; set; }
        [DataMember]
        public ExtendedKeyUsageTemplate ExtendedKeyUsage { get; set; }

        [DataMember]
        public Boolean IsUserAttributes { get; set; }
        [DataMember]
        public Boolean IsSubjectDN { get; set; }
        [DataMember]
        public Boolean IsSubjectAltName { get; set; }
        [DataMember]
        public Boolean IsKeyUsage { get; set; }
        [DataMember]
        public Boolean IsExtKeyUsage { get; set; }
        [DataMember]
        public Boolean IsSignatureTool { get; set; }
        [DataMember]
        public Boolean IsCertificatePolicies { get; set; }

        /// <summary>
        /// After deserialization only UserAttributes is checked, and it is replaced by an empty
        /// template when null; the other sections and flags come back as read.
        /// </summary>
        public static TemplateInfo CreateFrom(String xml)
        {
            var info = SerializationHelpers.Deserialize<TemplateInfo>(xml);
            if (info.UserAttributes == null)
            {
                info.UserAttributes = new UserAttributesTemplate();
            }
            return info;
        }

        /// <summary>
        /// Returns the serialized form rather than a short label, so logging or displaying an
        /// instance yields the full text that CreateFrom accepts.
        /// </summary>
        public override String ToString()
        {
            return SerializationHelpers.Serialize(this);
        }

    }

    [DataContract]
    public class UniqueUserKeyInfo
    {
        [DataMember]
        public String KeyDefId { get; set; }
        [DataMember]
        public String Description { get; set; }

        /// <summary>
        /// Wraps KeyDefId in braces, which are doubled in the format string to escape them; with
        /// KeyDefId "k1" this gives "{k1}", or "{k1} - Main" when Description is "Main".
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(Description))
            {
                return String.Format("{{{0}}}", KeyDefId);
            }
            else
            {
                return String.Format("{{{0}}} - {1}", KeyDefId, Description);
            }
        }
    }


}
