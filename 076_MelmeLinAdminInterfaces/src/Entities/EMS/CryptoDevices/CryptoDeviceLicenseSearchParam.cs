/*
 * Serializable filter for license searches. It holds text criteria for serial number, issuer,
 * grantee and responsible user, plus an optional type and an attachment state, on top of
 * BaseSearchParam. Equals and GetHashCode both cover the base result and the four text fields, so
 * they agree and equal filters hash alike.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDeviceLicenseSearchParam : BaseSearchParam
    {
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string IssuedName { get; set; }

        [DataMember]
        public string GrantedName { get; set; }

        [DataMember]
        public string ResponsibleUserName { get; set; }

        [DataMember]
        public int? CryptoDeviceTypeId { get; set; }

        [DataMember]
        public bool? IsAttached { get; set; }



        /// <summary>
        /// Leaves every criterion of this class null.
        /// </summary>
        public CryptoDeviceLicenseSearchParam()
        {
        }

        public CryptoDeviceLicenseSearchParam(FilterParameter[] filterParameter)
        {
            // Stores the caller's array by reference.
            FilterParameter = filterParameter;

        }

        protected bool Equals(CryptoDeviceLicenseSearchParam other)
        {
            // Each string.Equals call is ordinal and case-sensitive, and treats two nulls as
            // equal.
            return base.Equals(other) && string.Equals(SerialNumber, other.SerialNumber) && string.Equals(IssuedName, other.IssuedName) && string.Equals(GrantedName, other.GrantedName) && string.Equals(ResponsibleUserName, other.ResponsibleUserName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoDeviceLicenseSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // A null string contributes 0, consistent with two nulls being equal in Equals.
                hashCode = (hashCode * 397) ^ (SerialNumber != null ? SerialNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (IssuedName != null ? IssuedName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (GrantedName != null ? GrantedName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ResponsibleUserName != null ? ResponsibleUserName.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
