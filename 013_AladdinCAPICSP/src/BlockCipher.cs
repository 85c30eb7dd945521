using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Ключ сеанса в контексте провайдера

	public class SessionKey : IKey
	{
	// Описатель ключа и признак владения описателем
	private KeyHandle hKey; private int owned;

	// Конструктор
	public SessionKey(KeyHandle hKey, int owned) { this.hKey = hKey; this.owned = owned; }

	// Описатель ключа
	public KeyHandle Handle { get { return hKey; } }

	// Значение ключа из провайдера не извлекается
	public byte[] Value { get { return null; } }

	// Создать копию описателя ключа
	public KeyHandle Duplicate() { return hKey.Duplicate(); }

	// Освободить ключ
	public void Dispose() { if (owned != 0) hKey.Destroy(); }
	}

	////////////////////////////////////////////////////////////////////////////
	// Алгоритм шифрования блока

	public abstract class BlockEngine : IBlockEngine, IBlockCipher
	{
	// Контекст провайдера
	protected ContextHandle hContext;

	// Конструктор
	protected BlockEngine(ContextHandle hContext) { this.hContext = hContext; }

	// Размер блока и ключа (в байтах)
	public abstract int BlockSize { get; }
	public abstract int KeySize   { get; }

	// Поддерживаемые размеры ключей
	public virtual int[] KeySizes { get { return new int[] { KeySize }; } }

	// Создать ключ в провайдере
	public abstract KeyHandle ConstructKey(byte[] key);

	// Импортировать открытое значение ключа (PLAINTEXTKEYBLOB)
	public static KeyHandle ConstructKey(ContextHandle hContext, uint algID, byte[] key)
		{
		// BLOBHEADER { bType, bVersion, reserved, aiKeyAlg }, длина ключа, ключ
		byte[] blob = new byte[8 + 4 + key.Length]; blob[0] = 8; blob[1] = 2; 

		// указать алгоритм и размер ключа
		BitConverter.GetBytes(algID).CopyTo(blob, 4); 
		BitConverter.GetBytes((uint)key.Length).CopyTo(blob, 8); key.CopyTo(blob, 12);

		// импортировать ключ (CRYPT_EXPORTABLE)
		return hContext.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, 1);
		}
	// Преобразование в режиме ECB
	private IBlockTransform GetTransform(IKey key, bool encrypt)
		{
		// создать ключ
		KeyHandle hKey = ConstructKey(key.Value); 
		
		// установить режим ECB (CRYPT_MODE_ECB)
		try { Handle.SetParam(hKey, KP.MODE, 2u, 0); } catch { hKey.Destroy(); throw; }

		// вернуть преобразование
		return new EngineTransform(hKey, BlockSize, encrypt);
		}
	// Преобразования блока
	public virtual IBlockTransform GetEncryption(IKey key) { return GetTransform(key, true ); }
	public virtual IBlockTransform GetDecryption(IKey key) { return GetTransform(key, false); }

	// Шифрование в режиме ECB без дополнения
	IBlockEngine IBlockCipher.BlockEngine { get { return this; } }
	CipherMode   IBlockCipher.Mode        { get { return CipherMode.ECB;  } }
	PaddingMode  IBlockCipher.Padding     { get { return PaddingMode.None; } }
	byte[]       IBlockCipher.IV          { get { return null; } }

	ITransform ICipher.GetEncryption(IKey key) 
		{ 
		return new BlockCipher(this, CipherMode.ECB, PaddingMode.None, null).GetEncryption(key); 
		}
	ITransform ICipher.GetDecryption(IKey key) 
		{ 
		return new BlockCipher(this, CipherMode.ECB, PaddingMode.None, null).GetDecryption(key); 
		}

	// Преобразование блока в провайдере
	private class EngineTransform : IBlockTransform
		{
		private KeyHandle hKey; private int blockSize; private bool encrypt; 

		public EngineTransform(KeyHandle hKey, int blockSize, bool encrypt)
			{
			this.hKey = hKey; this.blockSize = blockSize; this.encrypt = encrypt; 
			}
		~EngineTransform() { hKey.Destroy(); }

		public void Transform(byte[] data, int dataOff, byte[] buf, int bufOff)
			{
			if (encrypt) hKey.Encrypt(data, dataOff, blockSize, 0, 0, buf, bufOff); 
			else         hKey.Decrypt(data, dataOff, blockSize, 0, 0, buf, bufOff); 
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Блочный шифр в провайдере

	public class BlockCipher : IBlockCipher
	{
	// Алгоритм шифрования блока, режим, дополнение и синхропосылка
	private BlockEngine engine; private CipherMode mode; private PaddingMode padding; private byte[] iv;

	// Конструктор
	public BlockCipher(BlockEngine engine, CipherMode mode, PaddingMode padding, byte[] iv)
		{
		this.engine = engine; this.mode = mode; this.padding = padding; this.iv = iv; 
		}
	// Параметры шифра
	public IBlockEngine BlockEngine { get { return engine;      } }
	public CipherMode   Mode        { get { return mode;        } }
	public PaddingMode  Padding     { get { return padding;     } }
	public byte[]       IV          { get { return iv;          } }
	public int          KeySize     { get { return engine.KeySize;  } }
	public int[]        KeySizes    { get { return engine.KeySizes; } }

	// Создать ключ с параметрами режима
	public virtual KeyHandle ConstructKey(byte[] key)
		{
		// режим шифрования CryptoAPI (CRYPT_MODE_*; CNT для режима гаммирования)
		uint cryptMode; switch (mode)
			{
			case CipherMode.CBC: cryptMode = 1; break;
			case CipherMode.ECB: cryptMode = 2; break;
			case CipherMode.OFB: cryptMode = 3; break;
			case CipherMode.CFB: cryptMode = 4; break;
			case CipherMode.CTR: cryptMode = 3; break;
			default: throw new NotSupportedException(); 
			}
		// дополнение поддерживается только по PKCS #5
		if (padding != PaddingMode.None && padding != PaddingMode.PKCS7) throw new NotSupportedException();

		// создать ключ
		KeyHandle hKey = engine.ConstructKey(key); try
			{
			// установить режим и синхропосылку
			Handle.SetParam(hKey, KP.MODE, cryptMode, 0); 
			if (mode != CipherMode.ECB && iv != null) Handle.SetParam(hKey, KP.IV, iv, 0); 
			}
		catch { hKey.Destroy(); throw; } return hKey; 
		}
	// Преобразования данных
	public virtual ITransform GetEncryption(IKey key) { return new CipherTransform(this, key, true ); }
	public virtual ITransform GetDecryption(IKey key) { return new CipherTransform(this, key, false); }

	// Преобразование данных в провайдере
	private class CipherTransform : ITransform
		{
		private BlockCipher cipher; private IKey key; private KeyHandle hKey; private bool encrypt; 

		public CipherTransform(BlockCipher cipher, IKey key, bool encrypt)
			{
			this.cipher = cipher; this.key = key; this.encrypt = encrypt; 
			}
		~CipherTransform() { hKey.Destroy(); }

		public int BlockSize { get { return cipher.engine.BlockSize; } }

		// создать ключ с начальной синхропосылкой
		public void Init() { hKey.Destroy(); hKey = cipher.ConstructKey(key.Value); }

		// обработать данные
		private int Process(byte[] data, int dataOff, int dataLen, bool final, byte[] buf, int bufOff)
			{
			if (encrypt) return hKey.Encrypt(data, dataOff, dataLen, final ? 1 : 0, 0, buf, bufOff); 
			else         return hKey.Decrypt(data, dataOff, dataLen, final ? 1 : 0, 0, buf, bufOff); 
			}
		public int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
			{
			return Process(data, dataOff, dataLen, false, buf, bufOff); 
			}
		public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
			{
			// дополнение выполняется провайдером на последнем блоке
			try { return Process(data, dataOff, dataLen, cipher.padding != PaddingMode.None, buf, bufOff); }
			finally { hKey.Destroy(); }
			}
		}
	}
}
