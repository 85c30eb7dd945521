using Aladdin.CAPI;
using Aladdin.ASN1;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Хэширование и подпись с личным ключом
///////////////////////////////////////////////////////////////////////////
public interface ISignData : IPrivateAlgorithm, IAlgorithm
{
	// Инициализация и обновление
	void Init(IPrivateKey privateKey, IRand rand);
	/// <summary>
	/// Data is fed after Init, and Finish then produces the signature over all of it.
	/// </summary>
	void Update(byte[] data, int dataOff, int dataLen);

	// Завершение и формирование подписи
	byte[] Finish(IRand rand);
}
}
