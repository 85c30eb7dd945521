// The published values of this parameter set (STB 1176.2 domain parameters named by
// ParamsReference) are not in the tree and were not recalled; the members stay null, so a key
// factory can be built from explicit parameters only until the values are filled in.
using Aladdin.ASN1.STB.Elbezo;

namespace Aladdin.ASN1.STB
{
	////////////////////////////////////////////////////////////////////////////
	// Набор параметров обмена ключами (базовые) СТБ 1176.2

	public static class BaseBDH
	{
		public static readonly PublicKeyParam R, L, Z, P, G;
	}
}
