using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    /// <summary>
    /// Тип <c>PolicyInformation</c> является контейнером,
    /// содержащим идентификатор политики сертификата
    /// и необязательную последовательность его квалификаторов.
    /// </summary>	
	[Debug]
    public class PolicyInformation : Sequence
    {
		/// <summary>
		/// The layout is built once per type and shared by every instance, so it must not be
		/// altered after this point.
		/// </summary>
		static PolicyInformation()
		{		
			// Order matters: the indexer reads the identifier at index 0 and the qualifiers at
			// index 1. The identifier has no optional flag, so it is required; the qualifiers may
			// be absent.
			info = new Item[] {
				new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Empty),
                new Item(ObjectCreator<PolicyQualifierInfos>.Factory(), TypeUse.Optional)
			};
		}
		// точка/способ кодирования
		private static readonly Item[] info;

		/// <summary>
        /// Создает контейнер <c>PolicyInformation</c><para/>
        /// из заданного контейнера информации, закодированного
        /// согласно правилам распознавания объектов ASN.1
        /// (путем либо явного, либо неявного вызова метода
        /// <c>IEncodable.GetEncoding()</c>).
        /// </summary>
        /// 
        /// <param name="encodable">
        /// закодированное представление контейнера информации.
        /// </param>
        public PolicyInformation(IEncodable encodable) : base(encodable, info)
        {
		}
        
        /// <summary>
        /// Создает контейнер информации о политике
        /// на основе заданного идентификатора политики
        /// и последовательности квалификаторов.
        /// </summary>
        /// 
        /// <param name="policyIdentifier">
        /// идентификатор политики.
        /// </param>
        /// 
        /// <param name="policyQualifiers">
        /// последовательность квалификаторов (может быть <c>null</c>).
        /// </param>
		public PolicyInformation(
			string policyIdentifier, PolicyQualifierInfos policyQualifiers
			) : base(info, new IEncodable[] {
                new ObjectIdentifier(policyIdentifier), policyQualifiers 
			}) {}
        
        /// <summary>
        /// Идентификатор политики.
        /// </summary>
        public ObjectIdentifier PolicyIdentifier
        {
            // The cast assumes index 0 holds an ObjectIdentifier, as the layout declares.
            get { return (ObjectIdentifier)this[0]; }
        }
        
        /// <summary>
        /// Необязательная последовательность квалификаторов.
        /// </summary>
        public PolicyQualifierInfos PolicyQualifiers
        {
            // Because the qualifiers are optional, this may return null when the encoding omits
            // them or null was passed to the constructor.
            get { return (PolicyQualifierInfos)this[1]; }
        }
    }
}
