/*
 * Models a two-element ASN.1 sequence: a required octet-string IV followed by a required integer
 * bit count, both read back by position.
 */
namespace Aladdin.ASN1.ANSI
{
	public class FBParameter : Sequence
	{
		/// <summary>
		/// The order of this table fixes the indexes 0 and 1 that the getters cast from.
		/// </summary>
		private static readonly Item[] info = new Item[]
		{
			new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required)
		};
		public OctetString IV
		{
			get
			{
				return (OctetString)this[0];
			}
		}
		public Integer NumberOfBits
		{
			get
			{
				return (Integer)this[1];
			}
		}
		public FBParameter(IEncodable encodable) : base(encodable, FBParameter.info)
		{
		}
		public FBParameter(OctetString iv, Integer numberOfBits) : base(FBParameter.info, iv, numberOfBits)
		{
		}
	}
}
