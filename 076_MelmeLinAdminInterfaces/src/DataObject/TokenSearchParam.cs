/*
 * Serializable token search request that extends the base search parameters with account system,
 * parent object, user, token type and flags for child objects, deleted tokens and the container.
 * Both constructors give the same defaults, and Equals and GetHashCode combine the base result
 * with every field of this class, so each one takes part in both.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System.Runtime.Serialization;
    using MelmeLin.Common.SmartList;
    using MelmeLin.Common.Tokens;

    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class TokenSearchParam : BaseSearchParam, IIncludeDeletedSearchParam, IEmptySearchParam
    {
        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public string ParentObjectId { get; set; }

        [DataMember]
        public bool ShowAllChildren { get; set; }

        [DataMember]
        public bool IncludeDeleted { get; set; }

        [DataMember]
        public int? UserId { get; set; }

        [DataMember]
        public TokenType? TokenType { get; set; }

        [DataMember]
        public bool IgnoreContainer { get; set; }

        /// <summary>
        /// Defaults: account system 0, all children shown, container not ignored; IncludeDeleted
        /// stays false and UserId and TokenType stay null.
        /// </summary>
        public TokenSearchParam()
        {
            AccountSystemId = 0;
            ShowAllChildren = true;
            IgnoreContainer = false;
        }

        /// <summary>
        /// Sets the same defaults by hand because it does not chain to the parameterless
        /// constructor.
        /// </summary>
        public TokenSearchParam(FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;
            AccountSystemId = 0;
            ShowAllChildren = true;
            IgnoreContainer = false;
        }

        protected bool Equals(TokenSearchParam other)
        {
            // The base comparison runs first and short-circuits, so instances with different base
            // state are rejected before any field here is compared.
            return base.Equals(other) && AccountSystemId == other.AccountSystemId &&
                   string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren &&
                   IncludeDeleted == other.IncludeDeleted && UserId == other.UserId && TokenType == other.TokenType &&
                   IgnoreContainer == other.IgnoreContainer;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((TokenSearchParam)obj);
        }

        public override int GetHashCode()
        {
            // Starts from the base hash and folds in each field with multiply by 397 then xor; a
            // null UserId or TokenType hashes to 0, and true and false hash to 1 and 0.
            unchecked
            {
                int hashCode = base.GetHashCode();

                hashCode = (hashCode * 397) ^ AccountSystemId;

                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);

                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();

                hashCode = (hashCode * 397) ^ IncludeDeleted.GetHashCode();

                hashCode = (hashCode * 397) ^ UserId.GetHashCode();

                hashCode = (hashCode * 397) ^ TokenType.GetHashCode();

                hashCode = (hashCode * 397) ^ IgnoreContainer.GetHashCode();

                return hashCode;
            }
        }
    }
}
