using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Проверка подписи с открытым ключом
///////////////////////////////////////////////////////////////////////////
public interface IVerifyHash : IAlgorithm
{
	// Проверка цифровой подписи
	bool Verify(IPublicKey key, AlgorithmIdentifier hashAgorithm,
		byte[] hash, byte[] signature);
}
}
