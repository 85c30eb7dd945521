/*
 * Search parameter type that adds no fields of its own: it only fills the inherited
 * FilterParameter, and its protected Equals defers wholly to the base comparison, so two instances
 * match exactly when their base state does.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System.Runtime.Serialization;
    using MelmeLin.Common.SmartList;

    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class JmsU2fTokenSearchParam : BaseSearchParam
    {
        public JmsU2fTokenSearchParam()
        {
        }

        public JmsU2fTokenSearchParam(FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;
        }

        protected bool Equals(JmsU2fTokenSearchParam other)
        {
            return base.Equals(other);
        }
    }
}
