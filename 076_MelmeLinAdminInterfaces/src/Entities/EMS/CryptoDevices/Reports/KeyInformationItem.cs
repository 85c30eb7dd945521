/*
 * Report row for key information, with the same shared document fields as the other
 * ICryptoObjectItem rows and its kind fixed to KeyInformation. There is only a parameterless
 * constructor, so the builder sets each property directly. Compared with the key document row, it
 * has no token fields and adds a revoker and a revoke date between publishing and destruction.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class KeyInformationItem : ICryptoObjectItem
    {
        public KeyInformationItem()
        { }

        [DataMember]
        [XmlIgnore]
        public int Id { get; set; }

        [DataMember]
        [XmlIgnore]
        public CryptoObjectType CryptoObjectType
        {
            // Get-only and constant, so a row built in code or read back always reports
            // KeyInformation.
            get { return CryptoObjectType.KeyInformation; }
        }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string DocumentNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime DocumentCreatedDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime ActionDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string Title { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CertificateSerialNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CreatorUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? CreateDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string PublisherUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? PublishDate { get; set; }

        /// <summary>
        /// Revocation sits beside destruction; both user and date pairs are nullable and stay null
        /// until that step is set.
        /// </summary>
        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string RevokerUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? RevokeDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string DestroyerUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? DestroyDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string ReceivedFrom { get; set; }
    }
}
