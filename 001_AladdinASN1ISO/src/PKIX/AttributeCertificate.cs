/*
 * Represents an ASN.1 sequence of three encoded elements: certificate info, signature algorithm
 * and signature bits. The base Sequence checks the encodable against a static item table, and the
 * properties cast elements by position.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
	#region Using Directives


	using Aladdin.Logging;

	#endregion

	public class AttributeCertificate : Sequence
	{
		#region Static Members

		/// <summary>
		/// Shared by every instance; its order fixes the index each property reads, so reordering
		/// it breaks the casts.
		/// </summary>
		static readonly Item[] info;

		static AttributeCertificate()
		{
			info = new Item[]
			{
				new Item(ObjectCreator<AttributeCertificateInfo>.Factory(), TypeUse.Encodable),
				new Item(ObjectCreator<AlgorithmIdentifier     >.Factory(), TypeUse.Encodable),
				new Item(ObjectCreator<BitString                >.Factory(), TypeUse.Encodable),
			};
		}

		#endregion
		#region Public

		public AttributeCertificate(IEncodable encodable) : base(encodable, info) {}

		public AttributeCertificateInfo ACInfo
		{
			get { return (AttributeCertificateInfo)this[0]; }
		}

		public AlgorithmIdentifier SignatureAlgorithm
		{
			get { return (AlgorithmIdentifier)this[1]; }
		}

		public BitString SignatureValue
		{
			get { return (BitString)this[2]; }
		}

		#endregion
	}
}
