/*
 * Models an ASN.1 SEQUENCE of a required algorithm object identifier followed by a required BIT
 * STRING key value. It is either decoded from an encodable or built from a dotted identifier
 * string and a bit string.
 */
using Aladdin.ASN1.ISO;
using Aladdin.ASN1;

namespace Aladdin.ASN1.STB.Elbezo
{
	public class PublicKeyItem : Sequence
	{
		public PublicKeyItem(IEncodable encodable) : base(encodable, PublicKeyItem.info)
		{
		}

		public PublicKeyItem(string keyAlg, BitString keyValue) : base(PublicKeyItem.info, new IEncodable[]
		{
			new ObjectIdentifier(keyAlg),
			keyValue
		})
		{
		}

		public ObjectIdentifier KeyAlg
		{
			get
			{
				// Indexes 0 and 1 follow the order of the info table, so the casts hold for any
				// validly built instance.
				return (ObjectIdentifier)base[0];
			}
		}

		public BitString KeyValue
		{
			get
			{
				return (BitString)base[1];
			}
		}

		static PublicKeyItem()
		{
			try
			{
				PublicKeyItem.info = new ASN1.Item[]
				{
					new ASN1.Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required),
					new ASN1.Item(ObjectCreator<BitString>.Factory(), TypeUse.Required)
				};
			}
			finally
			{
			}
		}

		private static readonly ASN1.Item[] info;
	}
}
