using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Logging;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
	///////////////////////////////////////////////////////////////////////////
	// Алгоритм проверки подписи хэш-значения
	///////////////////////////////////////////////////////////////////////////
	public class VerifyHash : IVerifyHash
	{
		///////////////////////////////////////////////////////////////////////
		// Проверить подпись хэш-значения
		///////////////////////////////////////////////////////////////////////
		public bool Verify(CAPI.IPublicKey publicKey, 
            AlgorithmIdentifier hashParameters, byte[] hash, byte[] signature)
		{
			// выделить параметры
			Aladdin.CAPI.STB.STB11762.IPublicKey signKey =
				((IPublicKey)publicKey).Sign;

			// создать алгоритм
			IVerifyHash verifyHash = new Aladdin.CAPI.STB.STB11762.VerifyHash();

			// выполнить преобразование
			return verifyHash.Verify(signKey, hashParameters, hash, signature);
		}
	}
}
