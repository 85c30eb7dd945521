using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.ASN1.STB.Elbezo;

namespace Aladdin.CAPI.STB.Elbezo.GOST28147
{
	////////////////////////////////////////////////////////////////////////////
	// блочное симметричное шифрование (ГОСТ 28147-89)
	////////////////////////////////////////////////////////////////////////////
	public class BlockCipher : Aladdin.CAPI.GOST.GOST28147.BlockCipher
	{
        // конструктор
		public BlockCipher(string sboxOID,
			CipherMode mode, PaddingMode padding, byte[] iv) : base(
			SBoxReference.Parameters(sboxOID).Value, mode, padding, iv) {}
    }
}
