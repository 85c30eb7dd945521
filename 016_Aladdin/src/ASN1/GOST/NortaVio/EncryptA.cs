/*
 * Supplies the fixed settings for cipher variant "A": a key meshing algorithm identifier with Null
 * parameters, a cipher mode and a 64-byte substitution table. All values are static and set once
 * when the type is initialized, so every caller shares the same instances.
 */
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Класс шифрования "А".
/// </summary>
[DebugAspect]
static class EncryptA
{
	// алгоритм разнообразия и режим
	public static readonly AlgorithmIdentifier KeyMeshing;
	/// <summary>
	/// Readonly, so it can be assigned only in the static constructor below.
	/// </summary>
	public static readonly Mode Mode;

	/// <summary>
	/// Таблица подстановок.
	/// </summary>
    public static readonly byte[] EUZ =
    {
        0x93, 0xEE, 0xB3, 0x1B, 0x67, 0x47, 0x5A, 0xDA, 
        0x3E, 0x6A, 0x1D, 0x2F, 0x29, 0x2C, 0x9C, 0x95,
        0x88, 0xBD, 0x81, 0x70, 0xBA, 0x31, 0xD2, 0xAC, 
        0x1F, 0xD3, 0xF0, 0x6E, 0x70, 0x89, 0x0B, 0x08,
        0xA5, 0xC0, 0xE7, 0x86, 0x42, 0xF2, 0x45, 0xC2, 
        0xE6, 0x5B, 0x29, 0x43, 0xFC, 0xA4, 0x34, 0x59,
        0xCB, 0x0F, 0xC8, 0xF1, 0x04, 0x78, 0x7F, 0x37, 
        0xDD, 0x15, 0xAE, 0xBD, 0x51, 0x96, 0x66, 0xE4
    };

	/// <summary>
	/// Конструктор класса.
	/// </summary>
	static EncryptA()
	{
        // алгоритм и режим
		KeyMeshing = new AlgorithmIdentifier("1.2.643.2.2.14.1", Null.Instance);
        // Variant "A" uses CFB, while EncryptTest has the same layout but uses OFB.
        Mode = Mode.CFB;
	}
}
}
