/*
 * Report row for a key document, sent in data contracts and in XML like the other
 * ICryptoObjectItem rows, with its kind fixed to KeyDocument. There is only a parameterless
 * constructor, so whoever builds the row sets each property directly. Besides the shared document
 * number and dates, it holds token details and a user and date for each step from creation through
 * publishing to destruction, plus where the document was received from.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class KeyDocumentItem : ICryptoObjectItem
    {
        public KeyDocumentItem()
        { }

        [DataMember]
        [XmlIgnore]
        public int Id { get; set; }

        /// <summary>
        /// Marked XmlIgnore like Id, so both are left out of the XML form; the kind cannot be set
        /// and always reads KeyDocument.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public CryptoObjectType CryptoObjectType
        {
            get { return CryptoObjectType.KeyDocument; }
        }

        /// <summary>
        /// The class does not implement IExecutorAccountName, so unlike the device and license rows
        /// it has no executor account name field.
        /// </summary>
        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// DocumentCreatedDate and ActionDate are non-nullable and read DateTime.MinValue when
        /// unset. The step dates further down are nullable and stay null for steps that have not
        /// been taken.
        /// </summary>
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
        public string TokenSerialNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string TokenCryptoNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string TokenBodyNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string TokenModelName { get; set; }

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
        public string ResponsibleUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string PublisherUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? PublishDate { get; set; }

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
