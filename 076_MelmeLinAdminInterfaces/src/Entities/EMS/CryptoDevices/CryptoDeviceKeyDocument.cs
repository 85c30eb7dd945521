/*
 * Holds one ВПТ document record tied to a КН through TokenId, TokenObjectId and the Token
 * navigation property, with its own dates from receipt through transfer, termination and
 * destruction, and a state mask. State is a typed read and write view over StateMask. Wrap
 * produces a detached copy marked by m_Wrapped. SortParameters builds the shared column list on
 * first use, under a lock. TokenGlobalId and TokenBodyNumber are plain DataMember strings rather
 * than values read through Token, so whatever fills the entity has to set them directly.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    ///     Документ ВПТ
    /// </summary>
    public class CryptoDeviceKeyDocument
        : IWrapping<CryptoDeviceKeyDocument>
        , IAuditableEntity
    {
        #region IWrapping

        /// <summary>
        /// False on a newly built instance; Wrap sets it to true on the copy it returns, and a
        /// later Wrap on that copy returns the copy unchanged.
        /// </summary>
        protected bool m_Wrapped = false;

        #endregion

        #region IAuditableEntity

        /// <summary>
        ///     Идентификатор записи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Идентификатор КН
        /// </summary>
        public int? TokenId { get; set; }

        /// <summary>
        ///     Идентификатор объекта КН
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
        ///     Дата создания
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        ///     Дата получения документа
        /// </summary>
        public DateTime? ReceiveDate { get; set; }

        /// <summary>
        ///     Дата передачи документа
        /// </summary>
        public DateTime? TransferDate { get; set; }

        /// <summary>
        ///     Дата прекращения действия документа
        /// </summary>
        public DateTime? TerminateDate { get; set; }

        /// <summary>
        ///     Дата уничтожения документа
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
        ///     ParentObjectId
        /// </summary>
        public string ParentObjectId { get; set; }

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

        #region Virtual Property

        /// <summary>
        ///     Кн
        /// </summary>
        public virtual TokenEntity Token { get; set; }

        #endregion

        /// <summary>
        /// Leaves every member at its type default (null, 0 or false), so StateMask starts at 0 and
        /// State reads as the enum value 0.
        /// </summary>
        public CryptoDeviceKeyDocument()
        {
        }

        #region IAuditableEntity

        /// <summary>
        ///     Состояние
        /// </summary>
        [IgnoreDataMember]
        public CryptoDeviceKeyDocumentState State
        {
            // Cast without validation, so a StateMask that matches no named member comes back as a
            // bare numeric enum value.
            get { return (CryptoDeviceKeyDocumentState)StateMask; }
            // Writing State changes StateMask and nothing else. For example, with StateMask 2,
            // assigning (CryptoDeviceKeyDocumentState)4 leaves StateMask 4 and PreviousStateMask
            // as it was. If the earlier state is to be kept, it has to be copied into
            // PreviousStateMask before the assignment.
            set { StateMask = (int)value; }
        }

        #endregion

        /// <summary>
        ///    Глобальный ID КН
        /// </summary>
        [DataMember]
        public string TokenGlobalId { get; set; }

        /// <summary>
        ///    Номер корпуса КН
        /// </summary>
        [DataMember]
        public string TokenBodyNumber { get; set; }

        #region IWrapping members

        /// <summary>
        ///     Возвращает экземпляр датаконтракта
        /// </summary>
        public CryptoDeviceKeyDocument Wrap()
        {
            // Returns the same object when it is already a copy made by Wrap, so wrapping more
            // than once yields a single copy.
            if (m_Wrapped)
                return this;

            // Copies the scalar and string members one by one, including TokenGlobalId and
            // TokenBodyNumber. Token is not set, so the copy refers to its КН only through
            // TokenId, TokenObjectId and those two strings. A member added to the class needs a
            // line here as well, or it will be missing from the copy.
            return new CryptoDeviceKeyDocument
            {
                m_Wrapped = true,

                Id = Id,
                StateMask = StateMask,
                PreviousStateMask = PreviousStateMask,
                AccountSystemId = AccountSystemId,
                ParentObjectId = ParentObjectId,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate,
                DestroyDate = DestroyDate,
                ReceiveDate = ReceiveDate,
                TerminateDate = TerminateDate,
                TransferDate = TransferDate,
                Number = Number,
                Thumbprint = Thumbprint,
                TokenId = TokenId,
                TokenObjectId = TokenObjectId,
                ResponsibleUserId = ResponsibleUserId,
                ResponsibleUserName = ResponsibleUserName,
                TokenGlobalId = TokenGlobalId,
                TokenBodyNumber = TokenBodyNumber,
                ReceivedFrom = ReceivedFrom
            };
        }

        #endregion

        #region SortParameters

        /// <summary>
        /// Lock object private to this class; the other entity types lock on their own objects, so
        /// their lists never block each other.
        /// </summary>
        private static readonly object _staticLock = new object();

        /// <summary>
        /// Null until the first read of SortParameters; after that it holds the array that every
        /// caller receives.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters = null;

        /// <summary>
        ///     Параметры сортировки
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            // Every read locks, so concurrent first calls still build the array only once.
            get
            {
                lock (_staticLock)
                {
                    // Most second names carry a CryptoDeviceKeyDocument. prefix, but TokenGlobalId
                    // and TokenBodyNumber do not. The State column's second name is
                    // CryptoDeviceKeyDocument.StateMask, the stored int, rather than the
                    // non-serialized State property.
                    if (_sortParameters == null)
                        _sortParameters = new[] {
                            new SortPropertyInfo(
                                "Number",
                                "CryptoDeviceKeyDocument.Number",
                                "Номер КИ",
                                typeof(string)
                            ){
                                // Number is the default sort. VisibleIndex counts from 1 to 10 in
                                // listing order. TerminateDate, Thumbprint and ModifiedDate have
                                // no entry in this list.
                                VisibleIndex = 1,
                                DefaultSort = true
                            },
                            new SortPropertyInfo(
                                "TokenGlobalId",
                                "TokenGlobalId",
                                "Идентификатор КН",
                                typeof(string)
                            ){
                                VisibleIndex = 2
                            },
                             new SortPropertyInfo(
                                "TokenBodyNumber",
                                "TokenBodyNumber",
                                "Номер корпуса КН",
                                typeof(string)
                            ){
                                VisibleIndex = 3
                            },
                             new SortPropertyInfo(
                                "ResponsibleUserName",
                                "CryptoDeviceKeyDocument.ResponsibleUserName",
                                "Ответственное лицо",
                                typeof(string)
                            ){
                                VisibleIndex = 4
                            },
                              new SortPropertyInfo(
                                "State",
                                "CryptoDeviceKeyDocument.StateMask",
                                "Состояние",
                                typeof(CryptoDeviceKeyDocumentState)
                            ){
                                VisibleIndex = 5
                            },                                                    
                             new SortPropertyInfo(
                                "CreatedDate",
                                "CryptoDeviceKeyDocument.CreatedDate",
                                "Дата создания",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 6
                            },
                               new SortPropertyInfo(
                                "ReceiveDate",
                                "CryptoDeviceKeyDocument.ReceiveDate",
                                "Дата получения",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 7
                            },
                               new SortPropertyInfo(
                                "TransferDate",
                                "CryptoDeviceKeyDocument.TransferDate",
                                "Дата передачи",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 8
                            },                                                             
                          
                            new SortPropertyInfo(
                                "DestroyDate",
                                "CryptoDeviceKeyDocument.DestroyDate",
                                "Дата уничтожения",
                                typeof(DateTime)
                            ){
                                VisibleIndex = 9
                            },                            
                            new SortPropertyInfo(
                                "ReceivedFrom",
                                "CryptoDeviceKeyDocument.ReceivedFrom",
                                "От кого получено",
                                 typeof(string)
                            ){
                                VisibleIndex = 10
                            },
                        };
                }
                // The same array instance is returned on every call, so editing it affects all
                // callers.
                return _sortParameters;
            }
        }

        #endregion
    }
}
