/*
 * Entity for a crypto-device package record, which may also be a copy of another package. It holds
 * stored properties, device and type navigation, a static sort-column table built once under a
 * lock, and Wrap, which produces a flagged copy. Wrap returns an already wrapped instance
 * unchanged. It wraps the loaded device type in turn. The copy keeps the empty device set from its
 * own constructor rather than the source's collection.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class CryptoDevicePackage : IWrapping<CryptoDevicePackage>, IAuditableEntity
    {
        #region Static Properties

        /// <summary>
        /// Serializes the first build of _sortParameters, so concurrent readers all end up with one
        /// array.
        /// </summary>
        private static readonly object _staticLock = new object();

        /// <summary>
        /// Null until SortParameters is first read, then shared by all callers.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters;

        #endregion

        /// <summary>
        /// True only on instances produced by Wrap, which uses it to return them as they are.
        /// </summary>
        protected bool m_Wrapped;

        #region Constructors

        public CryptoDevicePackage()
        {
            // Instances created in code start with an empty device set instead of null.
            CryptoDevices = new HashSet<CryptoDevice>();
        }

        #endregion
        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string PackageNumber { get; set; }

        public string DocumentNumber { get; set; }

        public int CryptoDeviceTypeId { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// IsCopy, OriginalNumber, OriginalName, OriginalDocumentNumber and CopiesCounter are plain
        /// stored values. Nothing in this class checks that they agree with each other.
        /// </summary>
        public bool IsCopy { get; set; }

        public string OriginalNumber { get; set; }

        public System.DateTime? CreatedDate { get; set; }

        public System.DateTime? ModifiedDate { get; set; }

        public System.DateTime? DeletedDate { get; set; }

        public int? ResponsibleUserId { get; set; }

        public string ResponsibleUserName { get; set; }

        public bool Enabled { get; set; }

        public bool IsAttached { get; set; }

        /// <summary>
        /// Nullable, so a package may have no counter value at all.
        /// </summary>
        public int? CopiesCounter { get; set; }

        public string ReceivedFrom { get; set; }

        public string MediaType { get; set; }

        public virtual ICollection<CryptoDevice> CryptoDevices { get; set; }

        public virtual CryptoDeviceType CryptoDeviceType { get; set; }

        /// <summary>
        /// Declared after the navigation properties, but Wrap copies it and OriginalDocumentNumber
        /// like the other scalar fields.
        /// </summary>
        public string OriginalName { get; set; }

        public string OriginalDocumentNumber { get; set; }

        #endregion
        #region Sort Parameters

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                // The whole check-and-build runs under the lock, so the array is created exactly
                // once even with concurrent first calls.
                lock (_staticLock)
                {
                    if (_sortParameters != null)
                        return _sortParameters;
                    // PackageNumber is the default sort. The ten columns run from VisibleIndex 1
                    // to 10. CreatedDate is the only date column, and IsCopy the only boolean one.
                    _sortParameters = new[]
                                          {
                                              new SortPropertyInfo("PackageNumber", "PackageNumber", "Учетный номер дистрибутива", typeof (string))
                                                  {
                                                      VisibleIndex = 1,
                                                      DefaultSort = true
                                                  },
                                              new SortPropertyInfo("CryptoDeviceTypeId", "CryptoDeviceTypeId", "Тип СКЗИ", typeof (int))
                                                  {
                                                      VisibleIndex = 2
                                                  },
                                              new SortPropertyInfo("DocumentNumber", "DocumentNumber", "Учетный номер документации", typeof (string))
                                                  {
                                                      VisibleIndex = 3
                                                  },
                                              new SortPropertyInfo("Name", "Name", "Название", typeof (string))
                                                  {
                                                      VisibleIndex = 4
                                                  },
                                              new SortPropertyInfo("Description", "Description", "Описание", typeof (string))
                                                  {
                                                      VisibleIndex = 5
                                                  },
                                              new SortPropertyInfo("Location", "Location", "Место хранения", typeof (string))
                                                  {
                                                      VisibleIndex = 6
                                                  },
                                              new SortPropertyInfo("ResponsibleUserName", "ResponsibleUserName", "Ответственное лицо",
                                                                   typeof (string))
                                                  {
                                                      VisibleIndex = 7
                                                  },
                                              new SortPropertyInfo("IsCopy", "IsCopy", "Копия", typeof (bool))
                                                  {
                                                      VisibleIndex = 8
                                                  },
                                              new SortPropertyInfo("OriginalNumber", "OriginalNumber", "Номер оригинала", typeof (string))
                                                  {
                                                      VisibleIndex = 9
                                                  },
                                              new SortPropertyInfo("CreatedDate", "CreatedDate", "Дата создания", typeof (System.DateTime))
                                                  {
                                                      VisibleIndex = 10
                                                  }
                                          };
                    // Returns the shared array itself, so an element changed by one caller is seen
                    // by all.
                    return _sortParameters;
                }
            }
        }

        #endregion
        #region IWrapping<CryptoDevicePackage> Members

        public CryptoDevicePackage Wrap()
        {
            // Makes Wrap idempotent: wrapping a wrapped package yields the same object.
            if (m_Wrapped)
                return this;

            // The object initializer runs after the parameterless constructor, so CryptoDevices on
            // the copy is a new empty set. CryptoDeviceType is wrapped when loaded and stays null
            // otherwise.
            return new CryptoDevicePackage
                   {
                                m_Wrapped = true,
                                Id = Id,
                                Enabled = Enabled,
                                CryptoDeviceTypeId = CryptoDeviceTypeId,
                                Name = Name,
                                Description = Description,
                                PackageNumber = PackageNumber,
                                DocumentNumber = DocumentNumber,
                                OriginalNumber = OriginalNumber,
                                OriginalName = OriginalName,
                                OriginalDocumentNumber = OriginalDocumentNumber,
                                Location = Location,
                                IsCopy = IsCopy,
                                CopiesCounter = CopiesCounter,
                                IsAttached = IsAttached,
                                ResponsibleUserId = ResponsibleUserId,
                                ResponsibleUserName = ResponsibleUserName,
                                CreatedDate = CreatedDate,
                                DeletedDate = DeletedDate,
                                ModifiedDate = ModifiedDate,
                                ReceivedFrom = ReceivedFrom,
                                MediaType = MediaType,
                                CryptoDeviceType = CryptoDeviceType != null ? CryptoDeviceType.Wrap() : null
                   };
        }

        #endregion
    }
}
