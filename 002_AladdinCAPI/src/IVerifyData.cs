using Aladdin.CAPI;
using Aladdin.ASN1;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Проверка данных с открытым ключом
///////////////////////////////////////////////////////////////////////////
public interface IVerifyData : IAlgorithm
{
	// Инициализация и обновление
	void Init(IPublicKey publicKey, byte[] signature);
	/// <summary>
	/// The signature is fixed at Init, so Finish only reports whether the data fed through Update
	/// matches it.
	/// </summary>
	void Update(byte[] data, int dataOff, int dataLen);

	// Завершение проверки подписи
	bool Finish();
}
}
