using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Logging;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
	///////////////////////////////////////////////////////////////////////////
	// Алгоритм подписи хэш-значения
	///////////////////////////////////////////////////////////////////////////
	public class SignHash : ISignHash
	{
		///////////////////////////////////////////////////////////////////////
		// подписать хэш-значение
		///////////////////////////////////////////////////////////////////////
        public byte[] Sign(CAPI.IPrivateKey privateKey, IRand rand, 
            AlgorithmIdentifier hashParameters, byte[] hash)
		{
			// выделить параметры
			Aladdin.CAPI.STB.STB11762.IPrivateKey signKey =
				((IPrivateKey)privateKey).Sign;

			// создать алгоритм
            ISignHash signHash = new Aladdin.CAPI.STB.STB11762.SignHash();

			// выполнить преобразование
            return signHash.Sign(signKey, rand, hashParameters, hash);
		}
	}
}
