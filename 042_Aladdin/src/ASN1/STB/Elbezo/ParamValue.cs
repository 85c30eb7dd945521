/*
 * Declares an ASN.1 CHOICE whose value is an INTEGER, an OCTET STRING or a BIT STRING. The static
 * item table listing those alternatives is handed to the Choice base.
 */
using Aladdin.ASN1.ISO;
using Aladdin.ASN1;

namespace Aladdin.ASN1.STB.Elbezo
{
	public class ParamValue : Choice
	{
		public ParamValue() : base(ParamValue.info)
		{
		}

		private static readonly ASN1.Item[] info;

		static ParamValue()
		{
			try
			{
				ParamValue.info = new ASN1.Item[]
				{
					new ASN1.Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
					new ASN1.Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required),
					new ASN1.Item(ObjectCreator<BitString>.Factory(), TypeUse.Required)
				};
			}
			finally
			{
			}
		}
	}
}
