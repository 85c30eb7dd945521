/*
 * Describes a document kept for a token, holding the token, owner and initiator ids with their
 * display names carried alongside. Wrap returns a detached copy with the scalar fields and display
 * strings but no navigation objects. SortParameters supplies the sortable columns, built lazily
 * once.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class TokenDocument : IWrapping<TokenDocument>, IAuditableEntity
    {
        /// <summary>
        /// Set only on copies made by Wrap, so wrapping a copy again returns it as is.
        /// </summary>
        protected bool m_Wrapped;

        private static readonly object _staticLock = new object();
        private static SortPropertyInfo[] _sortParameters;

        public int Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string Value { get; set; }
        public int TokenId { get; set; }
        public int? TokenObjectId { get; set; }
        public int TokenUserId { get; set; }
        public int TokenDocumentType { get; set; }
        public int AccountSystemId { get; set; }
        public string ParentObjectId { get; set; }
        public int InitiatorUserId { get; set; }

        public virtual UserEntity TokenUser { get; set; }
        public virtual UserEntity Initiator { get; set; }
        public virtual Token Token { get; set; }

        [DataMember]
        public string TokenGlobalId { get; set; }

        [DataMember]
        public string TokenUserName { get; set; }

        [DataMember]
        public string InitiatorName { get; set; }

        [DataMember]
        public BookmarkValue[] Bookmarks { get; set; }

        /// <summary>
        /// Reads and writes the stored int as TokenDocumentType through a plain cast, with no range
        /// check on the integer.
        /// </summary>
        public TokenDocumentType DocumentTypeName { get { return ( TokenDocumentType ) TokenDocumentType; } set { TokenDocumentType = ( int ) value; } }

        public TokenDocument Wrap()
        {
            if (m_Wrapped)
            {
                return this;
            }
            // TokenUser, Initiator and Token are left null in the copy. Bookmarks is the same
            // array reference, so editing its elements affects both objects.
            TokenDocument wrappedTokenDocument = new TokenDocument()
            {
                m_Wrapped = true,
                Id = Id,
                AccountSystemId = AccountSystemId,
                ParentObjectId = ParentObjectId,
                CreatedDate = CreatedDate,
                DeletedDate = DeletedDate,
                ModifiedDate = ModifiedDate,
                TokenDocumentType = TokenDocumentType,
                Value = Value,
                TokenId = TokenId,
                TokenObjectId = TokenObjectId,
                TokenUserId = TokenUserId,
                InitiatorUserId = InitiatorUserId,
                TokenGlobalId = TokenGlobalId,
                TokenUserName = TokenUserName,
                InitiatorName = InitiatorName,
                Bookmarks = Bookmarks
            };
            return wrappedTokenDocument;
        }

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                // The lock makes the first build happen once; later reads return the same shared
                // array.
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        // TokenGlobalId is the default sort, and CreatedDate is listed as DateTime
                        // although the property is nullable.
                        _sortParameters = new[]
                        {
                            new SortPropertyInfo(nameof(TokenGlobalId), "TokenGlobalId", DisplayNames.TOKEN_DOCUMENT_TOKEN_ID, typeof (string)) { VisibleIndex = 1, DefaultSort = true },
                            new SortPropertyInfo(nameof(TokenUserName), "TokenUserName", DisplayNames.TOKEN_OWNER, typeof (string)) { VisibleIndex = 2 },
                            new SortPropertyInfo(nameof(DocumentTypeName), "TokenDocumentType", DisplayNames.TOKEN_DOCUMENT_TYPE, typeof (TokenDocumentType)) { VisibleIndex = 3 },
                            new SortPropertyInfo(nameof(InitiatorName), "InitiatorName", DisplayNames.ACTION_INITIATOR, typeof (string)) { VisibleIndex = 4 },
                            new SortPropertyInfo(nameof(CreatedDate), "CreatedDate", DisplayNames.TOKEN_DOCUMENT_CREATED_DATE, typeof (DateTime)) { VisibleIndex = 5 }
                        };
                    }
                }
                return _sortParameters;
            }
        }
    }
}
