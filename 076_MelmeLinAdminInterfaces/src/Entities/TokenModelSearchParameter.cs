/*
 * Search criteria for token models, sent as a data contract and compared by value over all seven
 * fields. GetHashCode is built from the same fields, so equal instances give the same hash.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [DataContract]
    public class TokenModelSearchParameter: ISearchTextParam, IEmptySearchParam
    {
        [DataMember]
        public string TokenModelGlobalId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string SearchString { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public CaseType? CaseType { get; set; }
        [DataMember]
        public int? ColorId { get; set; }
        [DataMember]
        public bool? Enabled { get; set; }


        /// <summary>
        /// Strings compare ordinally and case-sensitively. The nullable fields use lifted equality,
        /// so two nulls are equal and a null never equals a value.
        /// </summary>
        protected bool Equals(TokenModelSearchParameter other)
        {
            return 
                string.Equals(TokenModelGlobalId, other.TokenModelGlobalId) && 
                string.Equals(SearchString, other.SearchString) && 
                string.Equals(Name, other.Name) && 
                string.Equals(Description, other.Description) && 
                CaseType == other.CaseType &&
                ColorId == other.ColorId &&
                Enabled == other.Enabled;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so a derived instance never equals a base one.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TokenModelSearchParameter)obj);
        }

        public override int GetHashCode()
        {
            // Overflow in the multiply-by-397 and XOR chain wraps instead of throwing.
            unchecked
            {
                int hashCode = (TokenModelGlobalId != null ? TokenModelGlobalId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                // A null nullable field adds 0, which matches Equals treating two nulls as equal.
                hashCode = (hashCode * 397) ^ (CaseType != null ? CaseType.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ColorId.HasValue ? ColorId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Enabled.HasValue ? Enabled.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
