/*
 * Carries the criteria for a key-document search across a data-contract boundary. It adds account,
 * parent-object, child-scope, disabled/deleted, user and token values to the inherited
 * BaseSearchParam fields. Both constructors apply the same defaults. Equals and GetHashCode fold
 * the base-class result together with the same set of fields, so two filters that compare equal
 * also hash alike.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    /// KnownType registers BaseSearchParam with DataContractSerializer alongside this type; each
    /// DataMember property travels in the serialized payload.
    /// </summary>
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDeviceKeyDocumentSearchParam : BaseSearchParam
    {
        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public string ParentObjectId { get; set; }

        [DataMember]
        public bool ShowAllChildren { get; set; }

        [DataMember]
        public bool IncludeDisabled { get; set; }

        [DataMember]
        public bool IncludeDeleted { get; set; }

        [DataMember]
        public int? UserId { get; set; }

        [DataMember]
        public int? TokenId { get; set; }

        [DataMember]
        public int? TokenObjectId { get; set; }

        public CryptoDeviceKeyDocumentSearchParam()
        {
            // DataContractSerializer skips constructors when it rebuilds an object, so these
            // defaults apply only to instances built in code; a deserialized filter keeps 0 and
            // false unless the payload carries the values.
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        public CryptoDeviceKeyDocumentSearchParam(FilterParameter[] filterParameter)
        {
            // Arrays are reference types, so this keeps the caller's array itself, and later
            // changes to it show through this filter.
            FilterParameter = filterParameter;
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        protected bool Equals(CryptoDeviceKeyDocumentSearchParam other)
        {
            // string.Equals compares ordinally and treats two null ParentObjectId values as equal.
            return base.Equals(other) && AccountSystemId == other.AccountSystemId && string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren && IncludeDeleted == other.IncludeDeleted && IncludeDisabled == other.IncludeDisabled && UserId == other.UserId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoDeviceKeyDocumentSearchParam)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing. With a base
            // hash of 0 and the defaults: 0*397^1 = 1, a null ParentObjectId gives 1*397^0 = 397,
            // and ShowAllChildren true (hash 1) gives 157609^1 = 157608.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ AccountSystemId;
                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode * 397) ^ IncludeDeleted.GetHashCode();
                hashCode = (hashCode * 397) ^ IncludeDisabled.GetHashCode();
                hashCode = (hashCode * 397) ^ UserId.GetHashCode();
                return hashCode;
            }
        }
    }
}
