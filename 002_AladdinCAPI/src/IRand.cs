using System.Security;
using System.Security.Cryptography;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Генератор случайных данных
///////////////////////////////////////////////////////////////////////////
public enum RandType
{
	// По умолчанию
	Default = 0,

	// Усиленный 
	Enhanced = 1
}

/// <summary>
/// The caller supplies the buffer, and the generator fills dataLen octets starting at dataOff.
/// </summary>
public interface IRand : IAlgorithm
{
	// Добавление случайных данных
	void Generate(byte[] data, int dataOff, int dataLen);
}
}
