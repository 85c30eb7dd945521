/*
 * Represents a normative document with its number, internal sequence number, type, owning account
 * system and parent object, and its links to crypto objects. Wrap makes a detached copy flagged as
 * wrapped, carrying the document type as a wrapped copy when that type is loaded. SortParameters
 * lazily builds one shared table of sortable columns under a static lock.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class NormativeDocument : IWrapping<NormativeDocument>, IAuditableEntity
    {
        /// <summary>
        /// True only on copies made by Wrap; Wrap returns such an instance as is.
        /// </summary>
        protected bool m_Wrapped = false;
        public NormativeDocument()
        {
            NormativeDocumentLinks = new HashSet<NormativeDocumentLink>();
        }

        public int Id { get; set; }
        public string Number { get; set; }
        public int InternalNumber { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public Guid? ContextId { get; set; }
        public String Value { get; set; }
        public int TypeId { get; set; }
        public int AccountSystemId { get; set; }
        public string ParentObjectId { get; set; }

        public virtual ICollection<NormativeDocumentLink> NormativeDocumentLinks { get; set; }
        public virtual NormativeDocumentType NormativeDocumentType1 { get; set; }

        #region IWrapping<NormativeDocument> Members
        /// <summary>
        /// Not part of the persisted fields above; Wrap carries it over to the copy.
        /// </summary>
        public string CryptoObjectString { get; set; }
        /// <summary>
        /// The copy's NormativeDocumentLinks is the empty set created by the constructor, not the
        /// original's links. The document type is wrapped only when it is loaded; otherwise the
        /// copy's type stays null.
        /// </summary>
        public NormativeDocument Wrap()
        {
            if (m_Wrapped) 
                return this;
            
            NormativeDocument wndocument = new NormativeDocument();
            wndocument.m_Wrapped = true;
            wndocument.Id = Id;
            wndocument.AccountSystemId = AccountSystemId;
            wndocument.ParentObjectId = ParentObjectId;
            wndocument.ContextId = ContextId;
            wndocument.CreatedDate = CreatedDate;
            wndocument.DeletedDate = DeletedDate;
            wndocument.InternalNumber = InternalNumber;
            wndocument.ModifiedDate = ModifiedDate;
            wndocument.Number = Number;
            wndocument.TypeId = TypeId;
            wndocument.Value = Value;
            wndocument.CryptoObjectString = CryptoObjectString;
            if(NormativeDocumentType1!=null)
                wndocument.NormativeDocumentType1 = NormativeDocumentType1.Wrap();
            return wndocument;
        }
        #endregion

        /// <summary>
        /// Built once on first read under the lock and then shared; Number is the default sort,
        /// followed by internal number, type and creation date.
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
                                new SortPropertyInfo("Number", new String[] {"Number"}, "Номер", typeof(String)) { VisibleIndex = 1,DefaultSort = true}, 
                                new SortPropertyInfo("InternalNumber", new String[] {"InternalNumber"}, "Внутренний порядковый номер ", typeof(Int32)) { VisibleIndex = 2}, 
                                new SortPropertyInfo("TypeId", new String[] {"TypeId"}, "Тип документа", typeof(Int32)) { VisibleIndex = 3 }, 
                                new SortPropertyInfo("CreatedDate", new String[] {"CreatedDate"}, "Дата создания", typeof(DateTime)) { VisibleIndex = 4 }, 	
                            };
                    }
                }
                return _sortParameters;
            }
        }

        private static readonly object _staticLock = new object();
        private static SortPropertyInfo[] _sortParameters;
    }
}
