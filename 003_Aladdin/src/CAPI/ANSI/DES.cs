/*
 * DES and TDES bind the platform DES and TripleDES factories to the shared block cipher base,
 * passing mode, padding and initialization vector through unchanged. A key size of 0 tells the
 * base to report the platform algorithm's own key sizes, while the internal TDES constructor lets
 * code in the same assembly fix one key size.
 */
using System.IO;
using System.Security.Cryptography;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
#pragma warning disable 1591

////////////////////////////////////////////////////////////////////////////
// Реализация алгоритмов DES блочного шифрования

[PublicAspect]
public class DES : NET.BlockCipher
{
	/////////////////////////////////////////////////////////////////////////
	// Конструктор

	public DES(CipherMode mode, PaddingMode padding, byte[] iv) 
	
		: base(System.Security.Cryptography.DES.Create, mode, padding, iv, 0)
	{
	}
}

////////////////////////////////////////////////////////////////////////////
// Реализация алгоритма Triple DES блочного шифрования

[PublicAspect]
public class TDES : NET.BlockCipher
{
	/////////////////////////////////////////////////////////////////////////
	// Конструктор

	internal TDES(CipherMode mode, PaddingMode padding, 
        byte[] iv, int keySize) 

		: base(TripleDES.Create, mode, padding, iv, keySize)
	{
	}

	/// <summary>
	/// Passing 0 makes KeySize and KeySizes come from TripleDES itself.
	/// </summary>
	public TDES(CipherMode mode, PaddingMode padding, byte[] iv) 
		: this(mode, padding, iv, 0)
    {
    }
}
#pragma warning restore 1591
}
