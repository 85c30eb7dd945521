/*
 * Stores a token's ID, production date and model tag exactly as given to the constructor. It
 * returns them through the ITokenUniqueData accessors, with no checks or conversion.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // CUniqueData interface implementation

    public class CUniqueData : ITokenUniqueData
    {
        // constructor
        public CUniqueData(
            string id, DateTime date, string modelTag)
        {
            m_id = id; m_date = date; m_modelTag = modelTag;
        }

        // ITokenUniqueData members
        public virtual string TokenID()
        {
            return m_id;
        }

        public virtual DateTime ProductionDate()
        {
            return m_date;
        }
        
        public virtual string TokenModelTag()
        {
            return m_modelTag;
        }

        // private data
        private string  m_id;
        /// <summary>
        /// DateTime is a value type, so a caller with no date must still pass some value, such as
        /// default(DateTime).
        /// </summary>
        private DateTime m_date;
        private string m_modelTag; 
    }
}
