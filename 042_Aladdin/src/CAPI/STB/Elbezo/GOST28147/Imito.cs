using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.ASN1.STB.Elbezo;

namespace Aladdin.CAPI.STB.Elbezo.GOST28147
{
	///////////////////////////////////////////////////////////////////////////
	// имитовставка по ГОСТ 28147-89
	///////////////////////////////////////////////////////////////////////////
	public class Imito : Aladdin.CAPI.GOST.GOST28147.Imito
	{
		// конструктор
		public Imito(string sboxOID, byte[] start) : base(
			SBoxReference.Parameters(sboxOID).Value, start) {}
    }
}
