/*
 * Supplies the fixed settings for the test cipher variant, laid out like EncryptA: a key meshing
 * identifier with Null parameters, a mode and its own 64-byte substitution table. The values are
 * static and set once when the type is initialized.
 */
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Класс шифрования тестовый.
/// </summary>
[DebugAspect]
static class EncryptTest
{
	// алгоритм разнообразия и режим
	public static readonly AlgorithmIdentifier KeyMeshing;
	/// <summary>
	/// Like KeyMeshing, this is assigned only in the static constructor.
	/// </summary>
	public static readonly Mode Mode;

	/// <summary>
	/// Таблица подстановок.
	/// </summary>
    public static readonly byte[] EUZ =
    {
        0x4C, 0xDE, 0x38, 0x9C, 0x29, 0x89, 0xEF, 0xB6, 
        0xFF, 0xEB, 0x56, 0xC5, 0x5E, 0xC2, 0x9B, 0x02,
        0x98, 0x75, 0x61, 0x3B, 0x11, 0x3F, 0x89, 0x60, 
        0x03, 0x97, 0x0C, 0x79, 0x8A, 0xA1, 0xD5, 0x5D,
        0xE2, 0x10, 0xAD, 0x43, 0x37, 0x5D, 0xB3, 0x8E, 
        0xB4, 0x2C, 0x77, 0xE7, 0xCD, 0x46, 0xCA, 0xFA,
        0xD6, 0x6A, 0x20, 0x1F, 0x70, 0xF4, 0x1E, 0xA4, 
        0xAB, 0x03, 0xF2, 0x21, 0x65, 0xB8, 0x44, 0xD8
    };

	/// <summary>
	/// Конструктор класса.
	/// </summary>
	static EncryptTest()
	{
        // алгоритм и режим
		KeyMeshing = new AlgorithmIdentifier("1.2.643.2.2.14.0", Null.Instance);
        // Uses OFB where EncryptA uses CFB, and the identifier above differs from EncryptA's only
        // in its last arc.
        Mode = Mode.OFB;
	}
}
}
