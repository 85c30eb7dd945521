/*
 * Builds a license report row from a license, its device type, the device it belongs to and a
 * responsible user, for data contract and XML output. The constructor turns the three flags into
 * one of two fixed strings and relabels the issue and validity dates as UTC. It copies a few
 * device fields when a device is given and takes the responsible user name from an explicit name
 * before the user object. It does not set the document fields, the action date or the executor
 * account name, so the caller must fill them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class LicenseItem : ICryptoObjectItem, IExecutorAccountName
    {
        public LicenseItem()
        {
        }

        /// <summary>
        /// license is dereferenced at once, so it must not be null. cryptoDeviceType, device and
        /// responsibleUser may each be null, and userName may be null or empty.
        /// </summary>
        public LicenseItem(CryptoDeviceLicense license, CryptoDeviceType cryptoDeviceType, CryptoDevice device, 
                           ResponsibleUser responsibleUser, string userName)
        {
            Id = license.Id;            
            SerialNumber = license.SerialNumber;
            // Each flag becomes the first literal when true and the second when false, so the row
            // carries text instead of a bool.
            IsAttached = license.IsAttached ? "Да" : "Нет";
            IsInstalled = license.IsInstalled ? "Да" : "Нет";
            Enabled = license.Enabled ? "Да" : "Нет";
            // Keeps the ticks and only sets Kind to Utc, with no time shift: a stored 10:00 of any
            // kind becomes 10:00 UTC. A null date stays null.
            IssuedDate = license.IssuedDate == null ? (DateTime?) null : new DateTime(license.IssuedDate.Value.Ticks, DateTimeKind.Utc);
            
            IssuedName = license.IssuedName;            
            GrantedName = license.GrantedName;
            // DeletedDate is copied as it is, without the Utc relabeling used for the issue and
            // validity dates.
            DestroyDate = license.DeletedDate;
            
            // Without a device, the device number, workstation name and install location stay
            // null.
            if (device != null)
            {
                CryptoDeviceNumber = device.Number;
                CryptoDeviceWorkstationName = device.WorkstationName;
                CryptoDeviceInstallLocation = device.InstallLocation;
            }
            
            // A non-empty userName wins; otherwise the responsible user's name is used. With
            // neither, the field stays null.
            if (!string.IsNullOrEmpty(userName))
            {
                ResponsibleUserName = userName;
            }
            else if (responsibleUser != null)
            {
                ResponsibleUserName = responsibleUser.UserName;                
            }

            ValidFrom = license.ValidFrom == null ? (DateTime?) null : new DateTime(license.ValidFrom.Value.Ticks, DateTimeKind.Utc);
            ValidTo = license.ValidTo == null ? (DateTime?)null : new DateTime(license.ValidTo.Value.Ticks, DateTimeKind.Utc);

            // A missing type gives an empty string rather than null.
            CryptoDeviceType = cryptoDeviceType != null ? cryptoDeviceType.Name : string.Empty;
        }

        [DataMember]
        [XmlIgnore]
        public int Id { get; set; }

        [DataMember]
        [XmlIgnore]
        public CryptoObjectType CryptoObjectType
        {
            get { return CryptoObjectType.License; }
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
        public string ExecutorAccountName { get; set; }

        /// <summary>
        /// SerialNumber is the only property whose BookmarkValue sets Concatenate.
        /// </summary>
        [DataMember]
        [XmlElement]
        [BookmarkValue(Concatenate = true)]
        public string SerialNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string IsAttached { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string IsInstalled { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string ResponsibleUserName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? IssuedDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? ValidTo { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string IssuedName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string GrantedName { get; set; }

        /// <summary>
        /// Like IsAttached and IsInstalled, Enabled holds one of the two literals set by the
        /// constructor, not a bool.
        /// </summary>
        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string Enabled { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CryptoDeviceNumber { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CryptoDeviceWorkstationName { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CryptoDeviceInstallLocation { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue(TruncateDateTime = true)]
        public DateTime? DestroyDate { get; set; }

        [DataMember]
        [XmlElement]
        [BookmarkValue]
        public string CryptoDeviceType { get; set; }
    }
}
