/*
 * Carries the filters for a crypto device search as a serializable data contract built on
 * BaseSearchParam. It adds account, parent-object, child and deleted/disabled options plus
 * optional type, license, package, user and workstation filters. Equality and hashing cover the
 * base fields and only AccountSystemId, ParentObjectId, ShowAllChildren, IncludeDeleted,
 * IncludeDisabled and UserId. Two instances that differ only in the other filters compare equal
 * and hash alike.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDeviceSearchParam : BaseSearchParam
    {
        [DataMember]
        public Int32 AccountSystemId { get; set; }

        [DataMember]
        public String ParentObjectId { get; set; }

        [DataMember]
        public Boolean ShowAllChildren { get; set; }

        [DataMember]
        public Boolean IncludeDeleted { get; set; }

        [DataMember]
        public Boolean IncludeDestroyed { get; set; }

        [DataMember]
        public Boolean IncludeDisabled { get; set; }

        [DataMember]
        public Int32? CryptoDeviceTypeId { get; set; }

        [DataMember]
        public Boolean? UseLicense { get; set; }

        [DataMember]
        public Boolean? UsePackage { get; set; }

        [DataMember]
        public Int32? UserId { get; set; }

        [DataMember]
        public Boolean? HasLicense { get; set; }

        [DataMember]
        public Boolean? HasWorkstation { get; set; }

        /// <summary>
        /// Defaults to account system 1 with all children shown; the other flags start false and
        /// the nullable filters null.
        /// </summary>
        public CryptoDeviceSearchParam()
        {
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        /// <summary>
        /// This overload does not apply the default account system of 1; callers must supply one.
        /// Flags not passed here stay false or null.
        /// </summary>
        public CryptoDeviceSearchParam(int accountSystemId, string parentObjectId, bool showAllChildren, FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;
            AccountSystemId = accountSystemId;
            ParentObjectId = parentObjectId;
            ShowAllChildren = showAllChildren;
        }

        protected bool Equals(CryptoDeviceSearchParam other)
        {
            return base.Equals(other) 
                && AccountSystemId == other.AccountSystemId 
                && string.Equals(ParentObjectId, other.ParentObjectId) 
                && ShowAllChildren.Equals(other.ShowAllChildren)
                && IncludeDeleted.Equals(other.IncludeDeleted)
                && IncludeDisabled.Equals(other.IncludeDisabled)
                && UserId == other.UserId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Comparing exact runtime types means an instance of a derived class never equals a
            // plain CryptoDeviceSearchParam, even with the same field values.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((CryptoDeviceSearchParam) obj);
        }

        public override int GetHashCode()
        {
            // Unchecked arithmetic lets the multiply by 397 wrap around instead of throwing on
            // overflow. The hash mixes the same fields Equals compares, so equal objects hash
            // alike. A null UserId or ParentObjectId contributes 0.
            unchecked
            {
                int result = base.GetHashCode();
                result = (result*397) ^ AccountSystemId;
                result = (result*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                result = (result*397) ^ ShowAllChildren.GetHashCode();
                result = (result*397) ^ IncludeDeleted.GetHashCode();
                result = (result*397) ^ IncludeDisabled.GetHashCode();
                result = (result*397) ^ UserId.GetHashCode();
                return result;
            }
        }
    }
}
