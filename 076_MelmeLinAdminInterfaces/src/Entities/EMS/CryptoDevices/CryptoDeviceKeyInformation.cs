/*
 * Holds one key information record: a numbered item with a thumbprint, a responsible person, a
 * state mask and dates covering receipt, entry into use, withdrawal from use and destruction,
 * linked to a ВПТ object through TokenObjectId. It has the same shape as CryptoDeviceKeyDocument
 * but no navigation property, so the copy Wrap makes sets every settable property the class holds.
 * State maps to StateMask in both directions. SortParameters builds the shared list of sortable
 * columns on first use, under a lock.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    ///     Ключевая информация
    /// </summary>
    public class CryptoDeviceKeyInformation
        : IWrapping<CryptoDeviceKeyInformation>
        , IAuditableEntity
    {
        #region IWrapping

        /// <summary>
        /// New instances start with false; the copy returned by Wrap carries true, which makes any
        /// further Wrap on it return the copy itself.
        /// </summary>
        protected bool m_Wrapped = false;

        #endregion

        #region IAuditableEntity

        /// <summary>
        ///     Идентификатор записи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Идентификатор объекта ВПТ
        /// </summary>
        public int? TokenObjectId { get; set; }      

        /// <summary>
        ///     Номер
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        ///     Отпечаток
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        ///     Маска статуса
        /// </summary>
        public int StateMask { get; set; }

        /// <summary>
        ///     Идентификатор ответственного лица
        /// </summary>
        public int? ResponsibleUserId { get; set; }

        /// <summary>
        ///     Имя ответственного лица
        /// </summary>
        public string ResponsibleUserName { get; set; }

        /// <summary>
        ///     ParentObjectId
        /// </summary>
        public string ParentObjectId { get; set; }   

        /// <summary>
        ///     Дата создания
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        ///     Дата получения
        /// </summary>
        public DateTime? ReceiveDate { get; set; }

        /// <summary>
        ///     Дата ввода в эксплуатацию
        /// </summary>
        public DateTime? InUseDate { get; set; }

        /// <summary>
        ///     Дата вывода из эксплуатации
        /// </summary>
        public DateTime? RevokeDate { get; set; }

        /// <summary>
        ///     Дата уничтожения
        /// </summary>
        public DateTime? DestroyDate { get; set; }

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
        ///     Предыдущая маска статуса
        /// </summary>
        public int? PreviousStateMask { get; set; }

        /// <summary>
        ///     От кого получено
        /// </summary>
        public string ReceivedFrom { get; set; }

        #endregion

        /// <summary>
        /// Does nothing, so the defaults apply: StateMask 0, AccountSystemId 0 and null for every
        /// nullable or string member.
        /// </summary>
        public CryptoDeviceKeyInformation()
        {
        }

        #region IAuditableEntity

        /// <summary>
        ///     Состояние
        /// </summary>
        [IgnoreDataMember]
        public CryptoDeviceKeyInformationState State
        {
            // Reads StateMask without validation; an integer that matches no named
            // CryptoDeviceKeyInformationState member still casts to that numeric value.
            get { return (CryptoDeviceKeyInformationState)StateMask; }
            // Overwrites StateMask only, so PreviousStateMask has to be updated separately if the
            // old state matters.
            set { StateMask = (int)value; }
        }

        #endregion

        #region IWrapping members

        /// <summary>
        ///     Возвращает экземпляр датаконтракта
        /// </summary>
        public CryptoDeviceKeyInformation Wrap()
        {
            // An instance already produced by Wrap is returned unchanged, so repeated wrapping
            // never creates more than one copy.
            if (m_Wrapped)
                return this;

            // Copies all eighteen settable properties one by one; dates and numbers are copied by
            // value and strings are shared. A property added to the class needs a matching line
            // here, or the copy will hold its default instead.
            return new CryptoDeviceKeyInformation
            {
                m_Wrapped = true,
                Id = Id,
                TokenObjectId = TokenObjectId,            
                Number = Number,
                Thumbprint = Thumbprint,
                StateMask = StateMask,
                PreviousStateMask = PreviousStateMask,
                ResponsibleUserId = ResponsibleUserId,
                ResponsibleUserName = ResponsibleUserName,
                AccountSystemId = AccountSystemId,
                ParentObjectId = ParentObjectId,
                CreatedDate = CreatedDate,
                ReceiveDate = ReceiveDate,               
                InUseDate = InUseDate,
                RevokeDate = RevokeDate,
                DestroyDate = DestroyDate,                                  
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate,
                ReceivedFrom = ReceivedFrom
            };
        }

        #endregion

        #region SortParameters

        /// <summary>
        /// Static lock shared by all instances of this class, used only to guard the lazy creation
        /// of _sortParameters.
        /// </summary>
        private static readonly object _staticLock = new object();

        /// <summary>
        /// Null until the first read of SortParameters, then fixed for the rest of the process.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters = null;

        /// <summary>
        ///     Параметры сортировки
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            // Takes the lock on every call, so two threads reading at the same time for the first
            // time cannot both build and assign an array.
            get
            {
                lock (_staticLock)
                {
                    // Here the second names carry no class prefix; the only one that differs from
                    // its first name is StateMask, behind the State column.
                    if (_sortParameters == null)
                        _sortParameters = new[] {                           
                            new SortPropertyInfo(
                                "Number",
                                "Number",
                                "Номер",
                                typeof(string)
                            ){
                                // Number is the default sort and VisibleIndex runs from 1 to 8 in
                                // listing order. Unlike the key document list, ReceivedFrom has no
                                // entry here.
                                VisibleIndex = 1,
                                DefaultSort = true
                            },
                             new SortPropertyInfo(
                                "ResponsibleUserName",
                                "ResponsibleUserName",
                                "Ответственное лицо",
                                typeof(string)
                            ){
                                VisibleIndex = 2
                            },
                              new SortPropertyInfo(
                                "State",
                                "StateMask",
                                "Состояние",
                                typeof(CryptoDeviceKeyInformationState)
                            ){
                                VisibleIndex = 3
                            },                                                    
                             new SortPropertyInfo(
                                "CreatedDate",
                                "CreatedDate",
                                "Дата создания",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 4
                            },
                               new SortPropertyInfo(
                                "ReceiveDate",
                                "ReceiveDate",
                                "Дата получения",
                                typeof(DateTime)
                            ){                              
                                VisibleIndex = 5
                            },
                               new SortPropertyInfo(
                                "InUseDate",
                                "InUseDate",
                                "Дата ввода в эксплуатацию",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 6
                            },                                                             
                              new SortPropertyInfo(
                                "RevokeDate",
                                "RevokeDate",
                                "Дата вывода из эксплуатации",
                                typeof(DateTime)
                            ){                               
                                VisibleIndex = 7
                            },                           
                            new SortPropertyInfo(
                                "DestroyDate",
                                "DestroyDate",
                                "Дата уничтожения",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 8
                            },
                        };
                }
                // All callers share this one array, so a change made to it by one caller is seen
                // by the rest.
                return _sortParameters;
            }
        }

        #endregion
    }
}
