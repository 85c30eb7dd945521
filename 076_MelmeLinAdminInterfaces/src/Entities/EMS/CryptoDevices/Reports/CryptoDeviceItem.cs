/*
 * Flattens a crypto device and its type into one report row that can be sent both as a data
 * contract and as XML. The second constructor copies the device's own fields, turns its state enum
 * into text and keeps only the type's name. It does not set the document number, the document and
 * action dates, the executor account name or Enabled, so the caller must fill them. Because the
 * class implements ICryptoObjectItem, its rows can be carried in a CryptoObjectItems list.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using MelmeLin.Admin.Interfaces.Entities.Printing;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class CryptoDeviceItem : ICryptoObjectItem, IExecutorAccountName
    {
        /// <summary>
        /// Leaves every property at its default, so DocumentCreatedDate and ActionDate read
        /// DateTime.MinValue until set. XmlSerializer needs a public parameterless constructor like
        /// this one to create rows.
        /// </summary>
        public CryptoDeviceItem()
        { }

        /// <summary>
        /// cryptoDevice is dereferenced at once, so it must not be null; cryptoDeviceType may be
        /// null.
        /// </summary>
        public CryptoDeviceItem(CryptoDevice cryptoDevice, CryptoDeviceType cryptoDeviceType)
        {
            Id = cryptoDevice.Id;
            ResponsibleUserName = cryptoDevice.ResponsibleUserName;
            Number = cryptoDevice.Number;
            WorkstationName = cryptoDevice.WorkstationName;
            Description = cryptoDevice.Description;
            InstallLocation = cryptoDevice.InstallLocation;
            InstallUserName = cryptoDevice.InstallUserName;
            InstallDate = cryptoDevice.InstallDate;
            StartDate = cryptoDevice.StartDate;
            EndDate = cryptoDevice.EndDate;
            DestroyDate = cryptoDevice.DestroyDate;
            // The state is stored as the string LocalizedEnumConverter makes from the enum value,
            // not as the enum itself, so the row carries text for this field.
            StateMask = LocalizedEnumConverter.ConvertToString(cryptoDevice.CryptoDeviceState);
            ReceivedFrom = cryptoDevice.ReceivedFrom;
            // A missing type gives an empty string rather than null.
            CryptoDeviceType = cryptoDeviceType != null ? cryptoDeviceType.Name : string.Empty;
        }

        /// <summary>
        /// Id and CryptoObjectType are marked XmlIgnore, so they travel in the data contract but
        /// are left out of the XML form.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public int Id { get; set; }

        [DataMember]
        [XmlIgnore]
        public CryptoObjectType CryptoObjectType
        {
            // The kind is fixed for each class and has no setter, so rows in a mixed list of
            // ICryptoObjectItem can be told apart by kind.
            get { return CryptoObjectType.CryptoDevice; }
        }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Non-nullable, unlike the device dates below, so it holds DateTime.MinValue when never
        /// assigned.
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
        public string ExecutorAccountName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string ResponsibleUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string Number { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string WorkstationName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string InstallLocation { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string InstallUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? InstallDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? StartDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? EndDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? DestroyDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string StateMask { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string Description { get; set; }

        /// <summary>
        /// The constructor never sets Enabled, so it stays null unless the caller fills it.
        /// </summary>
        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string Enabled { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string ReceivedFrom { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CryptoDeviceType { get; set; }
    }
}
