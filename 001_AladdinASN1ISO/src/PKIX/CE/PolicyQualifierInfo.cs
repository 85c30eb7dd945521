using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Informações sobre a Política do Certificado
    /// </summary>
    public class PolicyQualifierInfo : Sequence
    {
        #region Static data
        /// <summary>
        /// Element order here fixes the indexes used by PolicyQualifierId and Qualifier, so
        /// reordering these items breaks both properties.
        /// </summary>
        static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory()),
            new Item(ImplicitCreator.Factory)
        };
        #endregion

        #region Constructores
        /// <summary>
		/// Construtor
		/// </summary>
        [DebugAspect(SkipConstructor = false)]
        public PolicyQualifierInfo(IEncodable encodable)
            : base(encodable, info)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        [DebugAspect(SkipConstructor=false)]
		public PolicyQualifierInfo(string policyQualifierId, IEncodable qualifier)
			: base(info,
				new ObjectIdentifier(policyQualifierId), qualifier)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Identificador da política do Certificado
		/// </summary>
		public ObjectIdentifier PolicyQualifierId
		{
			// The cast holds because element 0 is always built by the ObjectIdentifier creator.
			get { return (ObjectIdentifier)this[0]; }
		} 
		
		/// <summary>
		/// Atributo Qualificador da Política
		/// </summary>
		public IEncodable Qualifier
		{
			// Returned uncast, since the qualifier may be any encodable.
			get { return this[1]; }
		} 
		#endregion
	}
}
