/*
 * Holds one journal record about a СКЗИ device as a flat set of ids, names, dates and a state
 * mask, plus navigation properties for its type, license, package and token. Wrap turns an
 * instance into a detached shallow copy marked by m_Wrapped, so wrapping that copy again returns
 * it unchanged. CryptoDeviceState reads StateMask as an enum on each access and stores nothing of
 * its own. SortParameters builds the column descriptions for sorting on first use, under a lock,
 * and then hands the same array to every caller.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    ///     Записи в журнале данных о СКЗИ
    /// </summary>
    public class CryptoDevice
        :IWrapping<CryptoDevice>
        , IAuditableEntity
    {
        /// <summary>
        /// Being a const, the string is copied into every assembly that uses it at compile time, so
        /// a change here only reaches those callers once they are rebuilt.
        /// </summary>
        public const string CRYPTO_DEVICE_FEATURE_NAME = "CryptoDevice";

        #region IWrapping

        /// <summary>
        /// A new instance starts with false; in this class only Wrap sets it to true, on the copy
        /// it returns. When it is true, Wrap returns the instance itself instead of copying it
        /// again.
        /// </summary>
        protected bool m_Wrapped = false;

        #endregion

        #region IAuditableEntity

        /// <summary>
        ///     Идентификатор записи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Идентификационный номер ответственного лица
        /// </summary>
        public int? ResponsibleUserId { get; set; }

        /// <summary>
        ///     Тип средства криптографической защиты
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        ///     Номер
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        ///     Идентификатор рабочей станции
        /// </summary>
        public int? WorkstationId { get; set; }

        /// <summary>
        ///     Идентификационный номер пользователя, производившего установку
        /// </summary>
        public int? InstallUserId { get; set; }

        /// <summary>
        ///     Имя пользователя, производившего установку
        /// </summary>
        public string InstallUserName { get; set; }

        /// <summary>
        ///     Дата установки
        /// </summary>
        public DateTime? InstallDate { get; set; }

        /// <summary>
        ///     Дата начала действия
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        ///     Дата окончания действия
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        ///     Дата уничтожения
        /// </summary>
        public DateTime? DestroyDate { get; set; }

        /// <summary>
        ///     Маска состояния записи
        /// </summary>
        public int StateMask { get; set; }

        /// <summary>
        ///     Идентификатор лицензии на использование СКЗИ
        /// </summary>
        public int? LicenseId { get; set; }

        /// <summary>
        ///     Дата создания
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        ///     Дата внесения изменений
        /// </summary>
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        ///     Дата удаления
        /// </summary>
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        ///     Идентификатор системы аккаунтинга
        /// </summary>
        public int AccountSystemId { get; set; }

        /// <summary>
        ///     Идентификатор владельца
        /// </summary>
        public string ParentObjectId { get; set; }

        /// <summary>
        ///     Идентификатор категории
        /// </summary>
        public int? PackageId { get; set; }

        #endregion

        /// <summary>
        ///     Имя ответственного лица
        /// </summary>
        public string ResponsibleUserName { get; set; }

        /// <summary>
        ///     Имя рабочей станции
        /// </summary>
        public string WorkstationName { get; set; }

        /// <summary>
        ///     Место установки
        /// </summary>
        public string InstallLocation { get; set; }

        /// <summary>
        ///     Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     От кого получено
        /// </summary>
        public string ReceivedFrom { get; set; }

        /// <summary>
        ///     Предыдущая маска состояния записи
        /// </summary>
        public int? PreviousStateMask { get; set; }

        /// <summary>
        ///     Идентификатор KН
        /// </summary>
        public int? TokenId { get; set; }

        #region Virtual Property

        /// <summary>
        ///     Тип СКЗИ
        /// </summary>
        public virtual CryptoDeviceType CryptoDeviceType { get; set; }

        /// <summary>
        ///     Лицензия CKЗИ
        /// </summary>
        public virtual CryptoDeviceLicense CryptoDeviceLicense { get; set; }

        /// <summary>
        ///     Категория/Комплект СКЗИ
        /// </summary>
        public virtual CryptoDevicePackage CryptoDevicePackage { get; set; }

        /// <summary>
        ///     KН
        /// </summary>
        public virtual TokenEntity Token { get; set; }

        #endregion

        /// <summary>
        ///     Состояние СКЗИ
        /// </summary>
        [IgnoreDataMember]
        public CryptoDeviceState CryptoDeviceState
        {
            // A plain cast with no range check: any stored integer comes back as that numeric
            // CryptoDeviceState value, even one that matches no named member. There is no setter,
            // so state changes go through StateMask, and IgnoreDataMember keeps this view out of
            // the serialized contract, where StateMask alone carries the state.
            get { return (CryptoDeviceState)StateMask; }
        }

        /// <summary>
        ///     Вид СКЗИ
        /// </summary>
        public bool IsHardware { get; set; }

        #region IWrapping members

        /// <summary>
        ///     Возвращает экземпляр датаконтракта
        /// </summary>
        public CryptoDevice Wrap()
        {
            // A copy that Wrap already produced is returned as is, so x.Wrap().Wrap() is the same
            // reference as x.Wrap().
            if (m_Wrapped)
                return this;

            // Shallow copy: numbers, flags and dates are copied by value, and strings are shared
            // references. Of the four navigation properties only CryptoDeviceType is set, through
            // its own Wrap, and a null type stays null. CryptoDeviceLicense, CryptoDevicePackage
            // and Token are left unset on the copy, while LicenseId, PackageId and TokenId are
            // kept. A property added to the class must also be added here, or it will be missing
            // from the copy.
            return new CryptoDevice
            {
                m_Wrapped = true,
                Id = Id,
                AccountSystemId = AccountSystemId,
                CreatedDate = CreatedDate,
                DeletedDate = DeletedDate,
                ModifiedDate = ModifiedDate,
                InstallUserId = InstallUserId,
                InstallUserName = InstallUserName,
                InstallLocation = InstallLocation,
                IsHardware = IsHardware,
                Description = Description,
                LicenseId = LicenseId,
                Number  =Number,
                PackageId = PackageId,
                ParentObjectId = ParentObjectId,
                ResponsibleUserId = ResponsibleUserId,
                ResponsibleUserName = ResponsibleUserName,
                InstallDate = InstallDate,
                StartDate = StartDate,
                DestroyDate = DestroyDate,
                EndDate = EndDate,
                StateMask = StateMask,
                PreviousStateMask = PreviousStateMask,
                TypeId = TypeId,
                WorkstationName = WorkstationName,
                WorkstationId = WorkstationId,
                ReceivedFrom = ReceivedFrom,
                TokenId = TokenId,
                CryptoDeviceType = CryptoDeviceType != null ? CryptoDeviceType.Wrap() : null
            };
        }

        #endregion

        #region SortParameters

        /// <summary>
        /// Static because the array it guards is shared by all instances; each entity class in this
        /// folder has its own lock object.
        /// </summary>
        private static readonly object _staticLock = new object();

        /// <summary>
        /// Stays null until SortParameters is first read, then holds the array that every later
        /// read returns.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters = null;

        /// <summary>
        /// Each entry gives two names, a caption and a value type. The two names are the same
        /// except for the state column, whose second name is StateMask (the stored int behind
        /// CryptoDeviceState), and the IsHardware column, whose second name is
        /// CryptoDeviceType.IsHardware rather than this class's own IsHardware property.
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            // Every read takes the lock, even after the array exists, so the null check and the
            // assignment cannot interleave between threads; the cost is one lock per call.
            get
            {
                lock (_staticLock)
                {
                    // Only the first caller builds the array; later callers find it set and go
                    // straight to the return. All callers receive the same instance, so changing
                    // an entry or its VisibleIndex changes what every later caller sees.
                    if (_sortParameters == null)
                        _sortParameters = new[] {
                            new SortPropertyInfo(
                                "Number",
                                "Number",
                                "Номер",
                                typeof(string)
                            ){
                                // Number is the only entry with DefaultSort. VisibleIndex runs
                                // from 1 to 10 in the order the entries are listed, so list
                                // position and column position agree.
                                VisibleIndex = 1,
                                DefaultSort = true
                            },
                            new SortPropertyInfo(
                                "TypeId",
                                "TypeId",
                                "Тип СКЗИ",                                
                                typeof(int)
                            ){
                                VisibleIndex = 2
                            },
                             new SortPropertyInfo(
                                "ResponsibleUserName",
                                "ResponsibleUserName",
                                "Ответственное лицо",                                
                                typeof(string)
                            ){
                                VisibleIndex = 3
                            },
                              new SortPropertyInfo(
                                "WorkstationName",
                                "WorkstationName",
                                "Рабочая станция",                                
                                typeof(string)
                            ){
                                VisibleIndex = 4
                            },
                              new SortPropertyInfo(
                                "InstallUserName",
                                "InstallUserName",
                                "Произвел установку",
                                typeof(string)
                            ){
                                VisibleIndex = 5
                            },
                             
                              new SortPropertyInfo(
                                "CryptoDeviceState",
                                "StateMask",
                                "Состояние",                                
                                typeof(CryptoDeviceState)
                            ){                               
                                VisibleIndex = 6
                            },
                                 new SortPropertyInfo(
                                "IsHardware",
                                "CryptoDeviceType.IsHardware",
                                "Вид СКЗИ",
                                typeof(bool)
                           ){
                                VisibleIndex = 7
                            },
                            new SortPropertyInfo(
                                "StartDate",
                                "StartDate",
                                "Дата начала действия",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 8
                            },
                               new SortPropertyInfo(
                                "EndDate",
                                "EndDate",
                                "Дата прекращения действия",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 9
                            },                            
                            new SortPropertyInfo(
                                "DestroyDate",
                                "DestroyDate",
                                "Дата уничтожения",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 10
                            },
                        };
                }
                // The field is read after the lock is released; this class never sets it back to
                // null once it is assigned, so every caller gets the same array.
                return _sortParameters;
            }
        }

        #endregion
    }
}
