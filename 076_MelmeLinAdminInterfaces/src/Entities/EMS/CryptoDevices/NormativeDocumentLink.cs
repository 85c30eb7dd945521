/*
 * Links one normative document to one crypto object, identified by an object type number and an
 * object id. Wrap copies the three ids into a detached instance without the navigation to the
 * document.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Interfaces;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class NormativeDocumentLink : IWrapping<NormativeDocumentLink>
    {
        protected bool m_Wrapped = false;
        public int NormativeDocumentId { get; set; }
        public int CryptoObjectId { get; set; }
        public int CryptoObjectTypeId { get; set; }
        public virtual NormativeDocument NormativeDocument { get; set; }

        public NormativeDocumentLink()
        {
        }
        /// <summary>
        /// Sets the type through the enum property, which stores it as CryptoObjectTypeId;
        /// NormativeDocumentId is left at 0 for the caller to fill in.
        /// </summary>
        public NormativeDocumentLink(CryptoObjectType objectType, int objectId)
        {
            CryptoObjectType = objectType;
            CryptoObjectId = objectId;
        }

        #region IWrapping<NormativeDocumentLink> Members

        public NormativeDocumentLink Wrap()
        {
            if (m_Wrapped) 
                return this;
            
            return new NormativeDocumentLink
                    {
                        m_Wrapped = true, 
                        CryptoObjectId = CryptoObjectId, 
                        NormativeDocumentId = NormativeDocumentId, 
                        CryptoObjectTypeId = CryptoObjectTypeId
                    };
               
        }

        #endregion

        /// <summary>
        /// An enum view over CryptoObjectTypeId, excluded from serialization so only the integer
        /// travels. The cast does not validate, so an id with no matching enum member passes
        /// through as an undefined enum value.
        /// </summary>
        [IgnoreDataMember]
        public CryptoObjectType CryptoObjectType { get { return (CryptoObjectType)CryptoObjectTypeId; } set { CryptoObjectTypeId = (int)value; } }
    }
}
