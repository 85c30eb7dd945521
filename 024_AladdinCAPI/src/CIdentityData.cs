/*
 * Holds a name and value pair, set once in the constructor and returned unchanged through the
 * INamedData accessors. Nothing is checked, so null arguments are stored and returned as they are.
 */
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // CIdentityData interface implementation

    public class CIdentityData : INamedData
    {
        // constructor
        public CIdentityData(string name, string value)
        {
            m_name  = name ;
            m_value = value;
        }

        // INamedData members
        public virtual string Name()
        {
            return m_name;
        }

        /// <summary>
        /// Virtual, so a subclass can return something other than the stored value.
        /// </summary>
        public virtual string Value()
        {
            return m_value;
        }

        // private data
        private string m_name;
        private string m_value;
    }
}
