/*
 * Declares an ASN.1 CHOICE between a ParamsReference, which names a parameter set by identifier,
 * and a ParamsList that carries the parameters directly.
 */
using Aladdin.ASN1.ISO;
using Aladdin.ASN1;

namespace Aladdin.ASN1.STB.Elbezo
{
	public class PublicKeyParameters : Choice
	{
		public PublicKeyParameters() : base(PublicKeyParameters.info)
		{
		}

		static PublicKeyParameters()
		{
			try
			{
				PublicKeyParameters.info = new ASN1.Item[]
				{
					new ASN1.Item(ObjectCreator<ParamsReference>.Factory(), TypeUse.Required),
					new ASN1.Item(ObjectCreator<ParamsList>.Factory(), TypeUse.Required)
				};
			}
			finally
			{
			}
		}

		private static readonly ASN1.Item[] info;
	}
}
