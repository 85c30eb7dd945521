/*
 * Serializable filter for crypto-device types, with a name and three optional flags on top of
 * BaseSearchParam. Equality and hashing cover the base fields and Name only, and they match each
 * other.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDeviceTypeSearchParam : BaseSearchParam
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool? UseLicense { get; set; }

        [DataMember]
        public bool? IsBuiltin { get; set; }

        [DataMember]
        public bool? AutoCryptoDevice { get; set; }


        public CryptoDeviceTypeSearchParam()
        {
        }

        public CryptoDeviceTypeSearchParam(FilterParameter[] filterParameter)
        {
            // Stores the caller's array by reference.
            FilterParameter = filterParameter;

        }

        protected bool Equals(CryptoDeviceTypeSearchParam other)
        {
            return base.Equals(other) && string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoDeviceTypeSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A single step of the multiply-xor used by the other filters; with a base hash of
                // 2 and a null Name it yields 2*397^0 = 794.
                return (base.GetHashCode() * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }
    }
}
