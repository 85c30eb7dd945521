/*
 * Adapts a platform SymmetricAlgorithm to the library's block cipher interface. The constructor
 * calls one factory twice. The first instance carries the requested mode and padding and serves
 * whole-message transforms. The second is fixed to ECB without padding and serves single-block
 * transforms. In OFB mode both message directions are handed to an OFB transform built over the
 * block engine. A key size fixed at construction overrides the sizes the platform reports.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

using Aladdin.Math;

using Aladdin.Logging;
using Aladdin.ASN1.ISO;

////////////////////////////////////////////////////////////////////////////////
// Cipher.cs
//
// Шифрование блочным алгоритмом.
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.ANSI.NET
{
#pragma warning disable 1591

/////////////////////////////////////////////////////////////////////////
// Шифрование блочным алгоритмом.

[PublicAspect]
public class BlockCipher : IBlockCipher
{
	/// <summary>
	/// Called twice in the constructor, so the message instance and the block instance are separate
	/// objects whose settings do not affect each other.
	/// </summary>
	protected delegate SymmetricAlgorithm Constructor();

	// конструктор
	protected BlockCipher(
		Constructor constructor, CipherMode mode,
		PaddingMode padding, byte[] iv, int keySize)
    {
		this.algorithm  = constructor();
        this.algorithmECB = constructor();

        // ECB with no padding turns this instance into a raw one-block cipher, so block transforms
        // add no chaining and no padding bytes.
        this.algorithmECB.Mode    = System.Security.Cryptography.CipherMode  .ECB;
        this.algorithmECB.Padding = System.Security.Cryptography.PaddingMode .None;

		// Tools converts library enums to platform enums here, and the Mode and Padding properties
		// convert them back.
		this.algorithm.Mode    = Tools.ConvertCipherMode (mode   );
		this.algorithm.Padding = Tools.ConvertPaddingMode(padding);

        this.blockEngine = new BlockEngine(this);

        // A keySize of 0 means no fixed size, and the platform's sizes are used instead.
        this.keySize = keySize; this.iv = iv;
	}
	// движок для алгоритма
	public IBlockEngine BlockEngine
	{
		get { return this.blockEngine; }
	}
	// вектор инициализации
	public byte[] IV
	{
   		get { return this.iv; }
	}
	// режим шифрования
	public CipherMode Mode
	{
		get { return Tools.ConvertCipherMode(this.algorithm.Mode); }
	}
	// режим выравнивания
	public PaddingMode Padding
	{
		get { return Tools.ConvertPaddingMode(this.algorithm.Padding); }
	}
	// размер блока в байтах
	public int BlockSize
	{
       	// The platform reports bits, so DES's 64 becomes 8 bytes.
       	get { return this.algorithm.BlockSize / 8; }
	}
	// размер ключа в байтах
	public int KeySize
	{ 
		// With no fixed size, a default TripleDES key of 192 bits yields 24 bytes.
		get { return (this.keySize == 0) ? (this.algorithm.KeySize / 8) : this.keySize; }
	}
	// размеры ключа в байтах
	public int[] KeySizes
	{
		get
		{
            // A fixed size yields a one-element array and skips the platform's legal sizes.
            if (this.keySize != 0) 
            {
                int[] keySize1 = new int[1];

                keySize1[0] = this.keySize; return keySize1;
            }

			List<int> result = new List<int>(); 

			System.Security.Cryptography.KeySizes[] keySizes = 
				(System.Security.Cryptography.KeySizes[])this.algorithm.LegalKeySizes.Clone();

			// Every size from MinSize to MaxSize in SkipSize steps is listed in bytes; TripleDES's
			// 128 to 192 bits in steps of 64 gives {16, 24}.
			for (int i = 0; i < keySizes.Length; i++)
            for (int j = keySizes[i].MinSize; j <= keySizes[i].MaxSize;
			                               j += keySizes[i].SkipSize)
			{
               	// With a SkipSize of 0, j would never advance, so only MinSize is added before
               	// breaking.
               	result.Add(j / 8); if (keySizes[i].SkipSize == 0) break;
			}

			return result.ToArray();
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Шифрование

	public ITransform GetEncryption(IKey key)
    {
		// the platform has no OFB: run the OFB mode of Aladdin.CAPI over the block engine
		if (this.algorithm.Mode == System.Security.Cryptography.CipherMode.OFB) return new OFB(this.blockEngine, key, this.iv);

		// создаем преобразование
		return new CipherEncryption(this.algorithm, key, this.iv);
	}

	///////////////////////////////////////////////////////////////////////
	// Расшифрование

	public ITransform GetDecryption(IKey key)
    {
		// OFB decryption is the same keystream as encryption
		if (this.algorithm.Mode == System.Security.Cryptography.CipherMode.OFB) return new OFB(this.blockEngine, key, this.iv);

		// создаем преобразование
		return new CipherDecryption(this.algorithm, key, this.iv);
	}

	///////////////////////////////////////////////////////////////////////
	// Шифрование блока

	internal IBlockTransform GetBlockEncryption(IKey key)
    {
        // проверить ключ
        if (key.Value == null) throw new UnextractableKeyException();

		// создаем преобразование
        ICryptoTransform cryptoTransform = this.algorithmECB.CreateEncryptor(key.Value, null);

        // The ECB transform is wrapped together with the block size in bytes.
        return new BlockTransform(cryptoTransform, this.BlockSize); 
	}

	///////////////////////////////////////////////////////////////////////
	// Расшифрование блока

	internal IBlockTransform GetBlockDecryption(IKey key)
    {
        // проверить ключ
        if (key.Value == null) throw new UnextractableKeyException();

		// создаем преобразование
        ICryptoTransform cryptoTransform = this.algorithmECB.CreateDecryptor(key.Value, null);

        return new BlockTransform(cryptoTransform, this.BlockSize); 
	}

	// Алгоритм
	private SymmetricAlgorithm algorithm;
	/// <summary>
	/// The ECB, no-padding instance is used only by GetBlockEncryption and GetBlockDecryption.
	/// </summary>
	private SymmetricAlgorithm algorithmECB;

	// Движок
	private IBlockEngine blockEngine;

	// Инициализирующий вектор
	private byte[] iv; 
	// размер ключа в байтах
	private int keySize;
};

#pragma warning restore 1591
}
