/*
 * Defines a kind of normative document: name, number template, running internal number, code, the
 * crypto object type it applies to and an optional print template. Instances come either from
 * Entity Framework or from a data reader through Bind. Wrap produces a detached copy flagged so
 * that a second call returns it unchanged. The string constants name the document type codes for
 * device, key information, key document, license and package operations, plus the print template
 * code. SortParameters lazily builds one shared table of sortable columns under a static lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class NormativeDocumentType : IWrapping<NormativeDocumentType>, IDataReaderBindable, IDbDataReaderBindable
    {
        protected bool m_Wrapped = false;

        /// <summary>
        /// Starts with an empty document set so a new type can take documents before it is saved.
        /// </summary>
        public NormativeDocumentType()
        {
            NormativeDocuments1 = new HashSet<NormativeDocument>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string NumberTemplate { get; set; }
        public int CurrentInternalNumber { get; set; }
        public string Code { get; set; }
        public int CryptoObjectTypeId { get; set; }
        public int? PrintTemplateId { get; set; }
        public virtual ICollection<NormativeDocument> NormativeDocuments1 { get; set; }
        #region Constants
        /// <summary>
        /// These are C# constants, so their values are compiled into every assembly that uses them;
        /// changing a value requires rebuilding those assemblies too.
        /// </summary>
        public const string NORMATIVE_DOCUMENT_PRINT_TEMPLATE_CODE = "NORMATIVE_DOCUMENT";

        public const string CREATE_CRYPTO_DEVICE = "CREATE_CRYPTO_DEVICE";
        public const string ASSIGN_CRYPTO_DEVICE_TO_USER = "ASSIGN_CRYPTO_DEVICE_TO_USER";
        public const string PUBLISH_CRYPTO_DEVICE = "PUBLISH_CRYPTO_DEVICE";
        public const string INSTALL_CRYPTO_DEVICE = "INSTALL_CRYPTO_DEVICE";
        public const string REVOKE_CRYPTO_DEVICE = "REVOKE_CRYPTO_DEVICE";
        public const string DESTROY_CRYPTO_DEVICE = "DESTROY_CRYPTO_DEVICE";

        public const string CREATE_KEY_INFORMATION = "CREATE_KEY_INFORMATION";
        public const string RECEIVE_KEY_INFORMATION = "RECEIVE_KEY_INFORMATION"; //Передача ключевого блокнота  пользователю
        public const string PUBLISH_KEY_INFORMATION = "PUBLISH_KEY_INFORMATION"; //Ввод в действие
        public const string REVOKE_KEY_INFORMATION = "REVOKE_KEY_INFORMATION"; //Вывод из действия
        public const string DESTROY_KEY_INFORMATION = "DESTROY_KEY_INFORMATION";

        public const string CREATE_KEY_DOCUMENT = "CREATE_KEY_DOCUMENT";
        public const string RECEIVE_KEY_DOCUMENT = "RECEIVE_KEY_DOCUMENT";
        public const string TRANSFER_KEY_DOCUMENT = "TRANSFER_KEY_DOCUMENT";
        public const string DESTROY_KEY_DOCUMENT = "DESTROY_KEY_DOCUMENT";

        public const string RECEIVE_LICENSE_BY_USER = "RECEIVE_LICENSE_BY_USER";
        public const string SEND_LICENSE_TO_USER = "SEND_LICENSE_TO_USER";
        public const string DESTROY_LICENSE = "DESTROY_LICENSE";

        public const string RECEIVE_PACKAGE_BY_ADMIN = "RECEIVE_PACKAGE_BY_ADMIN";
        public const string CREATE_PACKAGE = "CREATE_PACKAGE";
        public const string SEND_PACKAGE_TO_USER = "SEND_PACKAGE_TO_USER";
        public const string DESTROY_PACKAGE = "DESTROY_PACKAGE";



        #endregion
        #region IWrapping<NormativeDocumentType> Members

        /// <summary>
        /// The copy includes PrintTemplateName, which only Bind and Wrap set. Its
        /// NormativeDocuments1 is the empty set from the constructor, not the original's documents.
        /// </summary>
        public NormativeDocumentType Wrap()
        {
            if (m_Wrapped) 
                return this;

            return new NormativeDocumentType()
            {
                m_Wrapped = true,
                Id = Id,
                CurrentInternalNumber = CurrentInternalNumber,
                Code = Code,
                Name = Name,
                NumberTemplate = NumberTemplate,
                CryptoObjectTypeId = CryptoObjectTypeId,
                PrintTemplateId = PrintTemplateId,
                PrintTemplateName = PrintTemplateName,
            };
               
        }

        #endregion

        /// <summary>
        /// SqlDataReader derives from DbDataReader, so this simply forwards to the explicit
        /// interface implementation below.
        /// </summary>
        public void Bind(SqlDataReader rec)
        {
            ((IDbDataReaderBindable)this).Bind(rec);
        }

        /// <summary>
        /// Reads columns by name from the row the reader is positioned on, so the reader must
        /// already have advanced to a row and must expose all eight columns. This includes
        /// PrintTemplateName, which usually comes from a join. Only PrintTemplateId goes through
        /// the nullable getter, so a database null there becomes null. NormativeDocuments1 is left
        /// as the constructor set it.
        /// </summary>
        void IDbDataReaderBindable.Bind(DbDataReader rec)
        {
            Id = SqlReaderBindingHelper.GetT<Int32>(rec, "Id");
            CurrentInternalNumber = SqlReaderBindingHelper.GetT<Int32>(rec, "CurrentInternalNumber");
            Code = SqlReaderBindingHelper.GetT<string>(rec, "Code");
            Name = SqlReaderBindingHelper.GetT<string>(rec, "Name");
            NumberTemplate = SqlReaderBindingHelper.GetT<string>(rec, "NumberTemplate");
            CryptoObjectTypeId = SqlReaderBindingHelper.GetT<Int32>(rec, "CryptoObjectTypeId");
            PrintTemplateId = SqlReaderBindingHelper.GetNullableT<Int32>(rec, "PrintTemplateId");
            PrintTemplateName = SqlReaderBindingHelper.GetT<string>(rec, "PrintTemplateName");
        }

        /// <summary>
        /// Casts to and from CryptoObjectTypeId without validation; an unknown id yields an
        /// undefined enum value.
        /// </summary>
        public CryptoObjectType CryptoObjectType { get { return (CryptoObjectType)CryptoObjectTypeId; } set { CryptoObjectTypeId = (int)value; } }
        public String PrintTemplateName { get; set; }

        /// <summary>
        /// Built once on first read and shared by all callers; Name is the default sort.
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
                                new SortPropertyInfo("Name", new String[] {"Name"}, "Наименование ", typeof(String)) { VisibleIndex = 1,DefaultSort = true}, 
                                new SortPropertyInfo("CryptoObjectTypeId", new String[] {"CryptoObjectTypeId"}, "Тип сущности", typeof(Int32)) { VisibleIndex = 2}, 
                                new SortPropertyInfo("NumberTemplate", new String[] {"NumberTemplate"}, "Шаблон номера документа", typeof(String)) { VisibleIndex = 3 }, 
                                new SortPropertyInfo("CurrentInternalNumber", new String[] {"CurrentInternalNumber"}, "Текущий порядковый номер", typeof(Int32)) { VisibleIndex = 4 },
                                new SortPropertyInfo("PrintTemplateName", new String[] {"PrintTemplateName"}, "Шаблон печати", typeof(String)) { VisibleIndex = 5 },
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
