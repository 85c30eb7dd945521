using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Генератор ключей (SOFTWARE)
///////////////////////////////////////////////////////////////////////////
public interface ISoftwareKeyPairGenerator : IKeyPairGenerator, IAlgorithm
{
	// Генерация ключей
	void Generate(KeyUsage keyUsage,
		out IPublicKey publicKey, out IPrivateKey privateKey);
}
}
