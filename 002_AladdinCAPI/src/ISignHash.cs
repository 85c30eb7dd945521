using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Подпись с личным ключом
///////////////////////////////////////////////////////////////////////////
public interface ISignHash : IPrivateAlgorithm, IAlgorithm
{
	// Формирование цифровой подписи
	byte[] Sign(IPrivateKey key, IRand rand,
		AlgorithmIdentifier hashAgorithm, byte[] hash);
}
}
