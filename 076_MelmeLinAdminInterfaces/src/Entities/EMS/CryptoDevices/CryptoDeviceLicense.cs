/*
 * Entity for a crypto-device license record. It holds stored properties, a navigation collection
 * of devices and the device type, a static sort-column table, and Wrap, which returns a separate
 * copy. SortParameters builds its array once under a static lock and returns that same instance to
 * every caller. Wrap marks its copy through the protected m_Wrapped flag, so calling Wrap on a
 * copy returns it unchanged. The copy also carries a wrapped device type but no device collection.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class CryptoDeviceLicense : IWrapping<CryptoDeviceLicense>, IAuditableEntity
    {
        #region Static Properties

        /// <summary>
        /// Guards the one-time creation of _sortParameters, so concurrent first reads cannot build
        /// two different arrays.
        /// </summary>
        private static readonly object _staticLock = new object();

        /// <summary>
        /// Null until SortParameters is first read; after that it holds the shared array for the
        /// life of the process.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters;

        #endregion

        /// <summary>
        /// Set to true only on copies made by Wrap; Wrap checks it to avoid copying a copy.
        /// </summary>
        protected bool m_Wrapped;

        #region Constructors

        public CryptoDeviceLicense()
        {
            // Instances built in code start with an empty set, so devices can be added without a
            // null check.
            CryptoDevices = new HashSet<CryptoDevice>();
        }

        #endregion
        #region Properties

        public int Id { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// The validity bounds are nullable, as are the issue, creation, modification and deletion
        /// dates, so any of them may be absent.
        /// </summary>
        public System.DateTime? ValidFrom { get; set; }

        public System.DateTime? ValidTo { get; set; }

        public int CryptoDeviceTypeId { get; set; }

        public System.DateTime? IssuedDate { get; set; }

        public string IssuedName { get; set; }

        public string GrantedName { get; set; }

        /// <summary>
        /// The responsible user is held both as an id and as a name. Wrap copies both, but only the
        /// name has a sort column.
        /// </summary>
        public int? ResponsibleUserId { get; set; }

        public string ResponsibleUserName { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsAttached { get; set; }

        public System.DateTime? CreatedDate { get; set; }

        public System.DateTime? ModifiedDate { get; set; }

        public System.DateTime? DeletedDate { get; set; }

        public bool Enabled { get; set; }

        public virtual ICollection<CryptoDevice> CryptoDevices { get; set; }

        public virtual CryptoDeviceType CryptoDeviceType { get; set; }

        #endregion
        #region IAuditableEntity Members

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                // The null check runs inside the lock too, so every read takes the lock, even
                // after the array exists.
                lock (_staticLock)
                {
                    if (_sortParameters != null)
                        return _sortParameters;
                    // Each entry passes the property name twice, then a display caption and the
                    // value type. VisibleIndex orders the ten columns from 1 to 10. SerialNumber
                    // is the only entry flagged DefaultSort.
                    _sortParameters = new[]
                                          {
                                              new SortPropertyInfo("SerialNumber", "SerialNumber", "Серийный номер", typeof (string))
                                                  {
                                                      VisibleIndex = 1,
                                                      DefaultSort = true
                                                  },
                                              new SortPropertyInfo("CryptoDeviceTypeId", "CryptoDeviceTypeId", "Тип СКЗИ", typeof (int))
                                  {
                                                      VisibleIndex = 2
                                                  },
                                              new SortPropertyInfo("IssuedName", "IssuedName", "Кем выдано", typeof (string))
                                                  {
                                                      VisibleIndex = 3
                                                  },
                                              new SortPropertyInfo("GrantedName", "GrantedName", "Кому выдано", typeof (string))
                                                  {
                                                      VisibleIndex = 4
                                                  },
                                              new SortPropertyInfo("ResponsibleUserName", "ResponsibleUserName", "Ответственное лицо",
                                                                   typeof (string))
                        {
                                                      VisibleIndex = 5
                                                  },
                                              new SortPropertyInfo("IsInstalled", "IsInstalled", "Физическое состояние", typeof (bool))
                                                  {
                                                      VisibleIndex = 6
                                                  },
                                              new SortPropertyInfo("IsAttached", "IsAttached", "Логическое состояние", typeof (bool))
                                                  {
                                                      VisibleIndex = 7
                                                  },
                                              new SortPropertyInfo("IssuedDate", "IssuedDate", "Дата формирования", typeof (System.DateTime))
                                                  {
                                                      VisibleIndex = 8
                                                  },
                                              new SortPropertyInfo("ValidFrom", "ValidFrom", "Дата начала действия", typeof (System.DateTime))
                                                  {
                                                      VisibleIndex = 9
                                                  },
                                              new SortPropertyInfo("ValidTo", "ValidTo", "Дата окончания действия", typeof (System.DateTime))
                        {
                                                      VisibleIndex = 10
                                                  }
                                          };
                    // Callers receive the shared array itself, so changing one of its elements
                    // changes it for every later caller.
                    return _sortParameters;
                }
            }
        }

        #endregion
        #region IWrapping<CryptoDeviceLicense> Members

        public CryptoDeviceLicense Wrap()
        {
            // Returning this for an already wrapped instance makes repeated Wrap calls idempotent.
            if (m_Wrapped)
                return this;

            // A CryptoDeviceType that was not loaded stays null. Unlike a wrapped package, the
            // copy sets CryptoDevices to null instead of an empty set, so callers must check it
            // before enumerating.
            return new CryptoDeviceLicense
                       {
                           m_Wrapped = true,
                           Id = Id,
                           Enabled = Enabled,
                           SerialNumber = SerialNumber,
                           CryptoDeviceTypeId = CryptoDeviceTypeId,
                           ValidFrom = ValidFrom,
                           ValidTo = ValidTo,
                           IssuedDate = IssuedDate,
                           IssuedName = IssuedName,
                           GrantedName = GrantedName,
                           ResponsibleUserId = ResponsibleUserId,
                           ResponsibleUserName = ResponsibleUserName,
                           IsInstalled = IsInstalled,
                           IsAttached = IsAttached,
                           CreatedDate = CreatedDate,
                           DeletedDate = DeletedDate,
                           ModifiedDate = ModifiedDate,
                           CryptoDeviceType = CryptoDeviceType != null ? CryptoDeviceType.Wrap() : null,
                           CryptoDevices = null,
                       };
        }

        #endregion
    }
}
