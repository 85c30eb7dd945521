/*
 * Declares how a content key (CEK) is wrapped under a key-encryption key and unwrapped again:
 * EncryptKey turns the CEK into bytes, and DecryptKey takes such bytes back into an IKey.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Заворачивание ключей
///////////////////////////////////////////////////////////////////////////
public interface IKeyWrap : IAlgorithm
{
	// Размер ключей KEK
	int KeySize {get;}
	/// <summary>
	/// KeySizes lists every KEK size the algorithm accepts, and KeySize gives a single one.
	/// </summary>
	int[] KeySizes {get;}

	// Заворачивание / развертывание ключей
	byte[] EncryptKey(IRand rand, IKey key, IKey CEK);
	IKey DecryptKey(IKey key, byte[] wrappedCEK);
}
}
