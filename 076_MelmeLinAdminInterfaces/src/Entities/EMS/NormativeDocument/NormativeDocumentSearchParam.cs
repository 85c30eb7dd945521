/*
 * Carries the criteria for searching normative documents. To the base search parameters it adds an
 * account system, an owner, switches for child and deleted records, a crypto object filter and a
 * set of context ids. ContextId is a write-only shortcut that turns one optional Guid into
 * ContextIds. The class defines value equality and a hash combined with those of its base.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument
{
    /// <summary>
    ///     Условия поиска нормативных документов
    /// </summary>
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class NormativeDocumentSearchParam
        : BaseSearchParam
    {
        /// <summary>
        ///     Идентификатор системы аккаунтинга
        /// </summary>
        [DataMember]
        public int AccountSystemId { get; set; }

        /// <summary>
        ///     Идентификатор владельца
        /// </summary>
        [DataMember]
        public string ParentObjectId { get; set; }

        /// <summary>
        ///     Только показать все дочерние
        /// </summary>
        [DataMember]
        public bool ShowAllChildren { get; set; }

        /// <summary>
        ///     Включать удаленные
        /// </summary>
        [DataMember]
        public bool IncludeDeleted { get; set; }

        /// <summary>
        ///     Идентификатор криптографического объекта
        /// </summary>
        [DataMember]
        public int? CryptoObjectId { get; set; }

        /// <summary>
        ///     Идентификатор типа криптографического объекта
        /// </summary>
        [DataMember]
        public int? CryptoObjectTypeId { get; set; }

        /// <summary>
        ///     Идентификаторы контейнеров ролей
        /// </summary>
        [DataMember]
        public Guid[] ContextIds { get; set; }
        
        /// <summary>
        ///     Идентификаторы контейнера
        /// </summary>
        [IgnoreDataMember]
        public Guid? ContextId
        {
            set
            {
                // Null clears the set; a value becomes a one-element array, so assigning a Guid
                // replaces any ids already in ContextIds rather than adding to them.
                ContextIds = value.HasValue ? new[] {value.Value} : null;
            }
        }

        /// <summary>
        /// AccountSystemId starts at 1 and ShowAllChildren at true instead of their type defaults,
        /// so an untouched filter compares and hashes with those values.
        /// </summary>
        public NormativeDocumentSearchParam()
        {
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        protected bool Equals(NormativeDocumentSearchParam other)
        {
            // base.Equals runs first, so the inherited criteria are checked before the fields
            // declared here. string.Equals compares ordinally, and nullable ints compare by value,
            // with two nulls matching.
            return
                base.Equals(other) &&
                AccountSystemId == other.AccountSystemId &&
                string.Equals(ParentObjectId, other.ParentObjectId) &&
                ShowAllChildren == other.ShowAllChildren &&
                IncludeDeleted == other.IncludeDeleted &&
                CryptoObjectId == other.CryptoObjectId &&
                CryptoObjectTypeId == other.CryptoObjectTypeId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so a subclass instance never equals one of this
            // class.
            if (obj.GetType() != GetType()) return false;
            return Equals((NormativeDocumentSearchParam) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                result = (result*397) ^ AccountSystemId;
                result = (result*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                result = (result*397) ^ ShowAllChildren.GetHashCode();
                result = (result*397) ^ IncludeDeleted.GetHashCode();
                // Nullable<int>.GetHashCode returns 0 when there is no value, so a null
                // CryptoObjectId or CryptoObjectTypeId mixes in 0.
                result = (result*397) ^ CryptoObjectId.GetHashCode();
                result = (result*397) ^ CryptoObjectTypeId.GetHashCode();
                return result;
            }
        }
    }
}
