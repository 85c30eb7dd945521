/*
 * Serializable search filter for key-information lookups. It holds an account, a parent object, a
 * child-scope flag, disabled and deleted flags and an optional user, on top of the inherited
 * BaseSearchParam criteria. The constructors set identical defaults. The equality pair combines
 * the base result with these same fields, so equal filters produce equal hash codes.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDeviceKeyInformationSearchParam : BaseSearchParam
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


        /// <summary>
        /// DataContractSerializer skips constructors, so a deserialized instance does not get these
        /// defaults and reads them from the payload.
        /// </summary>
        public CryptoDeviceKeyInformationSearchParam()
        {
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        public CryptoDeviceKeyInformationSearchParam(FilterParameter[] filterParameter)
        {
            // The array is kept by reference, not copied.
            FilterParameter = filterParameter;
            AccountSystemId = 1;
            ShowAllChildren = true;
        }

        protected bool Equals(CryptoDeviceKeyInformationSearchParam other)
        {
            // The int? comparison is lifted: two null UserId values are equal, and null never
            // equals a number.
            return base.Equals(other) && AccountSystemId == other.AccountSystemId && string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren && IncludeDeleted == other.IncludeDeleted && IncludeDisabled == other.IncludeDisabled && UserId == other.UserId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact runtime types means an instance of a subclass never equals an
            // instance of this class, which keeps Equals symmetric.
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoDeviceKeyInformationSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ AccountSystemId;
                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode * 397) ^ IncludeDeleted.GetHashCode();
                hashCode = (hashCode * 397) ^ IncludeDisabled.GetHashCode();
                // A null UserId and a UserId of 0 both hash to 0; Equals still tells them apart.
                hashCode = (hashCode * 397) ^ UserId.GetHashCode();
                return hashCode;
            }
        }
    }
}
