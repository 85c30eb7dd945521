/*
 * Describes a kind of crypto device: its certificate numbers and date ranges, version, feature
 * flags, package number template and code, with navigation collections to its devices, licenses
 * and packages. Wrap produces a detached copy that holds the scalar fields but no related
 * entities. SortParameters holds a lazily built, process-wide table of sortable columns with
 * Russian display captions and visible positions. ToString returns the Name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class CryptoDeviceType : IWrapping<CryptoDeviceType>, IAuditableEntity
    {
        /// <summary>
        /// Set to true only on copies made by Wrap, so wrapping a copy again returns it unchanged
        /// instead of copying again.
        /// </summary>
        protected bool m_Wrapped = false;

        /// <summary>
        /// Collections start as empty sets so a new type can take related entities before it is
        /// saved.
        /// </summary>
        public CryptoDeviceType()
        {
            CryptoDevices = new HashSet<CryptoDevice>();
            CryptoDeviceLicenses = new HashSet<CryptoDeviceLicense>();
            CryptoDevicePackages = new HashSet<CryptoDevicePackage>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string FSBCertificate { get; set; }
        public DateTime? FSBCertificateIssuedDate { get; set; }
        public DateTime? FSBCertificateExpiredDate { get; set; }
        public string SupportCertificate { get; set; }
        public DateTime? SupportCertificateIssuedDate { get; set; }
        public DateTime? SupportCertificateExpiredDate { get; set; }
        public int? AppletTypeId { get; set; }
        public string Version { get; set; }
        public bool IsBuiltin { get; set; }
        public bool Portability { get; set; }
        public bool UseLicense { get; set; }
        public bool UsePackage { get; set; }
        public bool IsHardware { get; set; }
        public string PackageNumberTemplate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public bool AutoCryptoDevice { get; set; }
        public string Code { get; set; }

        public virtual ICollection<CryptoDevice> CryptoDevices { get; set; }
        public virtual ICollection<CryptoDeviceLicense> CryptoDeviceLicenses { get; set; }
        public virtual ICollection<CryptoDevicePackage> CryptoDevicePackages { get; set; }
        

        #region IWrapping<CryptoDeviceType> Members

        /// <summary>
        /// Copies every scalar property into a new instance flagged as wrapped. The constructor
        /// first fills the three collections with empty sets, and the initializer then overwrites
        /// them with null. Code reading devices, licenses or packages from a wrapped copy therefore
        /// gets null rather than an empty collection. A property added to this class must also be
        /// added here, or wrapped copies will leave it at its default.
        /// </summary>
        public CryptoDeviceType Wrap()
        {
            if (m_Wrapped) 
                return this;
            
            
            return new CryptoDeviceType
                {
                    m_Wrapped = true,
                    Id = Id,
                    AppletTypeId = AppletTypeId,
                    CreatedDate = CreatedDate,
                    DeletedDate = DeletedDate,
                    ModifiedDate = ModifiedDate,
                    FSBCertificate = FSBCertificate,
                    FSBCertificateExpiredDate = FSBCertificateExpiredDate,
                    FSBCertificateIssuedDate = FSBCertificateIssuedDate,
                    SupportCertificate = SupportCertificate,
                    SupportCertificateExpiredDate = SupportCertificateExpiredDate,
                    SupportCertificateIssuedDate = SupportCertificateIssuedDate,
                    IsBuiltin = IsBuiltin,
                    IsHardware = IsHardware,
                    Portability = Portability,
                    UseLicense = UseLicense,
                    UsePackage = UsePackage,
                    Name = Name,
                    PackageNumberTemplate = PackageNumberTemplate,
                    Version = Version,
                    CryptoDeviceLicenses = null,
                    CryptoDevicePackages = null,
                    CryptoDevices = null,//Not wrapping ,watch pitfalls,
                    AutoCryptoDevice = AutoCryptoDevice,
                    Code = Code
                };
               
        }

        #endregion

        /// <summary>
        /// Every read takes the lock. The first read builds the array and later reads return that
        /// same array instance, so all callers share one copy. Name carries the default sort; the
        /// visible indexes run 1, 3, 4 through 10 and skip 2.
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        _sortParameters = new SortPropertyInfo[]
                            {
                                new SortPropertyInfo("Name", new String[] {"Name"}, "Наименование", typeof (System.String)) {VisibleIndex = 1, DefaultSort = true},
                                new SortPropertyInfo("PackageNumberTemplate", new String[] {"PackageNumberTemplate"}, "Шаблон номера дистрибутива", typeof (System.String)) {VisibleIndex = 3},
                                new SortPropertyInfo("AppletTypeId", new String[] {"AppletTypeId"}, "Приложение", typeof (System.Int32?)) {VisibleIndex = 4},
                                new SortPropertyInfo("FSBCertificate", new String[] {"FSBCertificate"}, "Номер сертификата ФСБ", typeof (System.String)) {VisibleIndex = 5},
                                new SortPropertyInfo("FSBCertificateIssuedDate", new String[] {"FSBCertificateIssuedDate"}, "Дата выдачи сертификата ФСБ", typeof (System.DateTime)) {VisibleIndex = 6},
                                new SortPropertyInfo("FSBCertificateExpiredDate", new String[] {"FSBCertificateExpiredDate"}, "Срок действия сертификата ФСБ", typeof (System.DateTime)) {VisibleIndex = 7},
                                new SortPropertyInfo("SupportCertificate", new String[] {"SupportCertificate"}, "Номер сертификата технической поддержки", typeof (System.String)) {VisibleIndex = 8},
                                new SortPropertyInfo("SupportCertificateIssuedDate", new String[] {"SupportCertificateIssuedDate"}, "Дата выдачи сертификата технической поддержки", typeof (System.DateTime)) {VisibleIndex = 9},
                                new SortPropertyInfo("SupportCertificateExpiredDate", new String[] {"SupportCertificateExpiredDate"}, "Срок действия сертификата технической поддержки", typeof (System.DateTime)) {VisibleIndex = 10}                              
                            };
                    }
                }
                return _sortParameters;
            }
        }

        /// <summary>
        /// Returns null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Guards the one-time construction of _sortParameters across threads.
        /// </summary>
        private static readonly object _staticLock = new object();
        private static SortPropertyInfo[] _sortParameters;
    }
}
