/*
 * Serializable filter for package searches, with name, description, number, document number,
 * location and an optional type on top of BaseSearchParam. Equals and GetHashCode cover the base
 * result plus Name, Description, PackageNumber, DocumentNumber and Location, and they match each
 * other.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CryptoDevicePackageSearchParam : BaseSearchParam
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Nullable int here, whereas CryptoDevicePackage.PackageNumber is a string.
        /// </summary>
        [DataMember]
        public int? PackageNumber { get; set; }

        [DataMember]
        public string DocumentNumber { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public int? CryptoDeviceTypeId { get; set; }


        public CryptoDevicePackageSearchParam()
        {
        }

        public CryptoDevicePackageSearchParam(FilterParameter[] filterParameter)
        {
            // Keeps the caller's array by reference.
            FilterParameter = filterParameter;

        }

        protected bool Equals(CryptoDevicePackageSearchParam other)
        {
            // PackageNumber uses lifted nullable equality: two nulls are equal, and null never
            // equals a number. The string fields compare ordinally.
            return base.Equals(other) && string.Equals(Name, other.Name) && string.Equals(Description, other.Description) && PackageNumber == other.PackageNumber && string.Equals(DocumentNumber, other.DocumentNumber) && string.Equals(Location, other.Location);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CryptoDevicePackageSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                // An empty PackageNumber hashes as 0, as does a value of 0; Equals still separates
                // them.
                hashCode = (hashCode * 397) ^ PackageNumber.GetHashCode();
                hashCode = (hashCode * 397) ^ (DocumentNumber != null ? DocumentNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Location != null ? Location.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
