using System.Security.Cryptography;
using Aladdin.CAPI;
using Aladdin.ASN1;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// PRF
///////////////////////////////////////////////////////////////////////////
public interface IPRF : IAlgorithm
{
	// Размер блока
	int OutputBlockSize {get;}

	// Вычисление значения псевдо-случайной функции
	byte[] Generate(IKey key, byte[] data);
}
}
