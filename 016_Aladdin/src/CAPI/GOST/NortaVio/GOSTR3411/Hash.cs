using Aladdin.ASN1;
using Aladdin.CAPI.GOST;

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3411
{
	///////////////////////////////////////////////////////////////////////////
	// Алгоритм хэширования ГОСТ Р 34.11-94
	///////////////////////////////////////////////////////////////////////////
	public class Hash : Aladdin.CAPI.GOST.GOSTR3411.Hash
	{
        // конструктор
        public Hash(string sboxOID, byte[] start) : base(Tools.GetHashSBox(sboxOID), start) {}
    }
}
