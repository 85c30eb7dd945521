/*
 * Serializable filter for normative document types that adds no criteria of its own. It forwards a
 * filter array and defers equality and hashing to BaseSearchParam, but Equals also requires the
 * exact same runtime type.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class NormativeDocumentTypeSearchParam : BaseSearchParam
    {
        public NormativeDocumentTypeSearchParam()
        {
        }

        public NormativeDocumentTypeSearchParam(FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;

        }

        protected bool Equals(NormativeDocumentTypeSearchParam other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The type check comes before the cast, so an object of any other type returns false
            // instead of throwing InvalidCastException.
            if (obj.GetType() != GetType()) return false;
            return Equals((NormativeDocumentTypeSearchParam)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
