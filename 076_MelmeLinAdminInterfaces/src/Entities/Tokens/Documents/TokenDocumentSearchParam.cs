/*
 * Serializable search criteria for token documents, extending BaseSearchParam with account system,
 * parent object, child and deleted flags, and optional token and user ids. Both constructors
 * default AccountSystemId to 1 and ShowAllChildren to true. Equality and hashing cover the base
 * state plus every property declared here, so equal criteria give equal hash codes.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens.Documents
{
    /// <summary>
    /// DataContract with DataMember on each property controls what is serialized; KnownType
    /// registers BaseSearchParam for the serializer.
    /// </summary>
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class TokenDocumentSearchParam : BaseSearchParam
    {
        #region Constructors

        /// <summary>
        /// A bare instance searches account system 1 and includes all children unless the caller
        /// changes these.
        /// </summary>
        public TokenDocumentSearchParam()
        {
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        /// <summary>
        /// Sets the base FilterParameter and then the same defaults as the parameterless
        /// constructor.
        /// </summary>
        public TokenDocumentSearchParam(FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        #endregion

        #region Properties

        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public string ParentObjectId { get; set; }

        [DataMember]
        public bool ShowAllChildren { get; set; }

        [DataMember]
        public bool IncludeDeleted { get; set; }

        [DataMember]
        public int? TokenId { get; set; }

        [DataMember]
        public int? TokenUserId { get; set; }

        [DataMember]
        public int? InitiatorUserId { get; set; }

        #endregion

        #region Equals & GetHashCode

        /// <summary>
        /// The base comparison comes first, then each property declared here. string.Equals treats
        /// two null ParentObjectId values as equal, and nullable ids are equal when both are null.
        /// </summary>
        protected bool Equals(TokenDocumentSearchParam other)
        {
            return
                base.Equals(other) && AccountSystemId == other.AccountSystemId &&
                string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren && IncludeDeleted == other.IncludeDeleted &&
                TokenId == other.TokenId && TokenUserId == other.TokenUserId && InitiatorUserId == other.InitiatorUserId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so a subclass instance never equals a
            // TokenDocumentSearchParam with the same values.
            if (obj.GetType() != GetType()) return false;
            return Equals((TokenDocumentSearchParam) obj);
        }

        /// <summary>
        /// Folds each field into the base hash with multiply-by-397 then XOR, in the same field set
        /// Equals uses. unchecked lets the multiplication wrap on overflow instead of throwing.
        /// Example: base 0 and AccountSystemId 1 give 1; a null ParentObjectId gives 397;
        /// ShowAllChildren true hashes to 1, giving 157609 XOR 1 = 157608. Null nullable ids add 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ AccountSystemId;
                hashCode = (hashCode*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode*397) ^ IncludeDeleted.GetHashCode();
                hashCode = (hashCode*397) ^ TokenId.GetHashCode();
                hashCode = (hashCode*397) ^ TokenUserId.GetHashCode();
                hashCode = (hashCode*397) ^ InitiatorUserId.GetHashCode();
                return hashCode;
            }
        }

        #endregion

    }
}
