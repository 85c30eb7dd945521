using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Logging;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
	///////////////////////////////////////////////////////////////////////////
	// Параметризованный алгоритм проверки подписи данных
	///////////////////////////////////////////////////////////////////////////
	public class VerifyData<T> : IVerifyData 
		where T : IVerifyData, new()
	{
		///////////////////////////////////////////////////////////////////////
		// Алгоритм проверки подписи данных
		///////////////////////////////////////////////////////////////////////
		private static readonly IVerifyData verifyAlgorithm = new T();

		///////////////////////////////////////////////////////////////////////
		// инициализировать проверку подписи
		///////////////////////////////////////////////////////////////////////
		public void Init(CAPI.IPublicKey publicKey, byte[] signature)
		{
			// выделить параметры
			Aladdin.CAPI.STB.STB11762.IPublicKey signKey =
				((IPublicKey)publicKey).Sign;

			// инициализировать алгоритм
			VerifyData<T>.verifyAlgorithm.Init(signKey, signature);
		}

		///////////////////////////////////////////////////////////////////////
		// обработать блок данных
		///////////////////////////////////////////////////////////////////////
		public void Update(byte[] data, int dataOff, int dataLen)
		{
			// обработать блок данных
			VerifyData<T>.verifyAlgorithm.Update(data, dataOff, dataLen);
		}

		///////////////////////////////////////////////////////////////////////
		// проверить подпись
		///////////////////////////////////////////////////////////////////////
		public bool Finish()
		{
			// verifyAlgorithm is static, so every VerifyData<T> with the same T shares one
			// instance. Any Init or Update made through another object of that type between this
			// object's Init and Finish changes the result returned here.
			return VerifyData<T>.verifyAlgorithm.Finish();
		}
	}
}
