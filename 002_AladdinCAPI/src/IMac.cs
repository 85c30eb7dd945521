using System.Security.Cryptography;
using Aladdin.CAPI;
using Aladdin.ASN1;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Вычисление кода аутентификации сообщения
///////////////////////////////////////////////////////////////////////////
public interface IMac : IAlgorithm
{
	// Размер ключа в битах
	int KeySize {get;}
	/// <summary>
	/// Sizes here are in bits, unlike HashSize, which counts octets.
	/// </summary>
	int[] KeySizes {get;}

	// Размер результата в октетах
	int HashSize {get;}

	// Инициализация и обновление
	void Init(IKey key);
	/// <summary>
	/// Update may be called any number of times between Init and Finish.
	/// </summary>
	void Update(byte[] data, int dataOff, int dataLen);

	// Окончательное вычисление
	int Finish(byte[] buf, int bufOff);
}
}
