/*
 * Holds certificate details as strings for filling document bookmarks. It extends the shared
 * user-level bookmark set with certificate fields and a list of custom attribute code/value pairs.
 * Every property is serialized as an XML element and carries BookmarkValueAttribute, like the
 * inherited fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens.Documents
{
    [System.Serializable]
    public class CertificateBookmarks : TokenDocumentBookmarks
    {
        public CertificateBookmarks()
        {
            // The list is created here because its setter is private, so outside code cannot
            // replace it, and AddCustomCertificateAttribute can append without a null check.
            CustomCertificateAttributes = new List<CustomBookmarkValueItem>();
        }

        [XmlElement, BookmarkValueAttribute]
        public string ExpiredOn { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string IssuedOn { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string IssuerName { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string SerialNumber { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string SubjectName { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string Version { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string SignatureAlgorithm { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string SignatureValue { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string PublicKeySignatureAlgorithm { get; set; }
        
        [XmlElement, BookmarkValueAttribute]
        public string PublicKeyValue { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string PublicKeyExchangeAlgorithm { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string PublicKeySize { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string CertificateStartDate { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string CertificateStartTime { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string CertificateEndDate { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string CertificateEndTime { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string PublicKeyAlgorithm { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string PublicKeyParameters { get; set; }

        /// <summary>
        /// Unlike CustomUserAttributes in the base class, this list is never null after
        /// construction.
        /// </summary>
        [XmlElement, BookmarkValueAttribute]
        public List<CustomBookmarkValueItem> CustomCertificateAttributes { get; private set; }

        /// <summary>
        /// Appends one code/value pair. Codes are not checked for duplicates, so adding the same
        /// code twice leaves two entries in the list.
        /// </summary>
        public void AddCustomCertificateAttribute(string code, string value)
        {
            CustomCertificateAttributes.Add(new CustomBookmarkValueItem() { Code = code, Value = value });
        }
    }
}
