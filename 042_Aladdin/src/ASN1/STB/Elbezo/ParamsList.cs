/*
 * Holds a sequence of public key parameters and looks a value up by its identifier string.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Набор параметров

	public class ParamsList : Sequence<PublicKeyParam>
	{
		// конструктор
		public	ParamsList(IEncodable encodable)
			: base(encodable)
		{
		}
		public	ParamsList(params PublicKeyParam[] values)
			: base(values)
		{
		}

		// значени параметра
		public IEncodable	this[string oid]
		{
			get
			{
				// Linear scan comparing each ParamId.Value with oid; with duplicate identifiers
				// the first match wins, and an unknown identifier yields null.
				foreach (PublicKeyParam param in this)
				{
					if (param.ParamId.Value == oid)
					{
						return param.ParamValue;
					}
				}
				return null;
			}
		}
	}
}
