/*
 * Adapts a .NET symmetric algorithm's ICryptoTransform to the ITransform interface. Init builds a
 * fresh transform through the subclass's CreateTransform, and it must run before Transform or
 * Finish. Transform handles whole blocks, and Finish handles the rest. The encryption and
 * decryption classes differ only in asking the algorithm for an encryptor or a decryptor.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.NET
{
///////////////////////////////////////////////////////////////////////////
// Шифратор/дешифратор
///////////////////////////////////////////////////////////////////////////
abstract class CipherTransform : ITransform
{
	// трансформация
	private ICryptoTransform transform;
	/// <summary>
	/// Block size in bytes.
	/// </summary>
	public abstract int BlockSize { get; }

	// создать шифратор
	protected abstract ICryptoTransform CreateTransform();

	// начать шифрование / дешифрование
	public void Init()
	{
		// Each call replaces the previous transform, so processing restarts from the stored key
		// and IV.
		transform = CreateTransform();
	}
	// продолжить обработку
	public int Transform(byte[] data, int dataOff, int dataLen, 
		                 byte[] buf, int bufOff)
	{
		int bs = BlockSize;
		// Only whole blocks are accepted here; a partial tail must go through Finish.
		if (dataLen % bs != 0) throw new InvalidDataException();

		int bytes = dataLen / bs * bs; int done = 0;
		for (int pos = 0; pos < bytes; pos += bs)  
		{
			// The output offset advances by what each call reports, not by pos, because a
			// transform may return fewer bytes than it was given.
			done += transform.TransformBlock(
				data, dataOff + pos, bs, buf, bufOff + done); 
		}
		return done;
	}
	// завершить обработку
	public int Finish(byte[] data, int dataOff, int dataLen,
		              byte[] buf, int bufOff)
	{
		int bs = BlockSize;
		if (dataLen != 0)
		{
			// Keeps 1 to bs bytes for the final block. With bs=16 and dataLen=32, bytes=16 and the
			// last 16 bytes go to TransformFinalBlock; with dataLen=20, the last 4 do.
			int bytes = ((dataLen - 1) / bs) * bs;
			int done = Transform(data, dataOff, bytes, buf, bufOff);
			dataOff += bytes; dataLen -= bytes; bufOff += done;
			byte[] outBuf = transform.TransformFinalBlock(data, dataOff, dataLen);
			Array.Copy(outBuf, 0, buf, bufOff, outBuf.Length);
			return done + outBuf.Length;
		}
		else
		{
			// Empty input still finalizes, so any output the transform's padding mode produces is
			// still written.
			byte[] outBuf = transform.TransformFinalBlock(data, dataOff, dataLen);
			Array.Copy(outBuf, 0, buf, bufOff, outBuf.Length);
			return outBuf.Length;
		}
	}
}

////////////////////////////////////////////////////////////////////////////
class CipherEncryption : CipherTransform
{
    private SymmetricAlgorithm algorithm; byte[] key; byte[] iv;
 
	public CipherEncryption(SymmetricAlgorithm algorithm, IKey key, byte[] iv)
	{
		if (key.Value == null) throw new UnextractableKeyException();

		this.algorithm = algorithm; this.key = key.Value; this.iv = iv;
	}
	/// <summary>
	/// SymmetricAlgorithm.BlockSize is in bits, so 128 gives 16.
	/// </summary>
	public override int BlockSize { get { return algorithm.BlockSize / 8; } }

	protected override ICryptoTransform CreateTransform()
	{
		return algorithm.CreateEncryptor(key, iv);  
	}
}

////////////////////////////////////////////////////////////////////////////
class CipherDecryption : CipherTransform
{
    private SymmetricAlgorithm algorithm; byte[] key; byte[] iv;
 
	public CipherDecryption(SymmetricAlgorithm algorithm, IKey key, byte[] iv) 
	{ 
		// Only keys whose raw bytes are available can be used.
		if (key.Value == null) throw new UnextractableKeyException();

		this.algorithm = algorithm; this.key = key.Value; this.iv = iv;
	}
	public override int BlockSize { get { return algorithm.BlockSize / 8; } }

	protected override ICryptoTransform CreateTransform()
	{
		return algorithm.CreateDecryptor(key, iv);
	}
}
}
