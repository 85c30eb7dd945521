/*
 * Implements symmetric block ciphers over bcrypt key objects. BlockEngine owns an algorithm
 * provider handle and turns raw key bytes into key handles. Its GetEncryption and GetDecryption
 * force ECB mode and return one-block transforms that own the key. BlockCipher adds a chaining
 * mode, padding and IV to an engine, and hands out per-message transforms. Each of those
 * transforms builds its key and copies the IV in Init, handles the remaining input in Finish, and
 * destroys the key when Finish ends. Init must therefore run before every Finish.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.CNG
{
    //////////////////////////////////////////////////////////////////////////
    // Шифр
    //////////////////////////////////////////////////////////////////////////
    internal class BlockEncryption : IBlockTransform, IDisposable 
    {
        // конструктор
        public BlockEncryption(BKeyHandle hKey, int blockSize)
        {
            // The key handle is owned here and destroyed by Dispose(true).
            this.hKey = hKey; this.blockSize = blockSize;
        }
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс IBlockTransform
        /////////////////////////////////////////////////////////////////////////
        public virtual void Transform(
            byte[] data, int dataOff, byte[] buffer, int bufferOff)
        { // зашифровать один блок
            // Encrypts exactly blockSize bytes from data at dataOff into buffer at bufferOff. The
            // IV is null and flags are 0 because the key is in ECB mode. Both arrays must have
            // blockSize bytes available at their offsets.
            hKey.Encrypt(null, data, (uint)dataOff, 
                (uint)blockSize, 0, buffer, (uint)bufferOff);
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) hKey.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        private BKeyHandle hKey; private int blockSize;
    }
    internal class BlockDecryption : IBlockTransform, IDisposable
    {
        // конструктор
        public BlockDecryption(BKeyHandle hKey, int blockSize)
        {
            this.hKey = hKey; this.blockSize = blockSize;
        }
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс IBlockTransform
        /////////////////////////////////////////////////////////////////////////
        public virtual void Transform(
            byte[] data, int dataOff, byte[] buffer, int bufferOff)
        { // расшифровать один блок
            // Same contract as the encryption side: one blockSize chunk, no IV, no flags, with
            // output written at bufferOff.
            hKey.Decrypt(null, data, (uint)dataOff,
                (uint)blockSize, 0, buffer, (uint)bufferOff);

        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) hKey.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        private BKeyHandle hKey; private int blockSize;
    }
    
    //////////////////////////////////////////////////////////////////////////
    // Симметричное шифрование
    //////////////////////////////////////////////////////////////////////////
	public abstract class BlockEngine : IBlockEngine, IDisposable
	{
        // размер блока
        public abstract int BlockSize { get; }
        // размер ключа
        public abstract int KeySize { get; }

		// конструктор
		protected BlockEngine(BProviderHandle hProvider) 
		{ 
            this.hProvider = hProvider;
		}
        // дескриптор провайдера
        internal BProviderHandle Handle
        {
            get { return hProvider; }
        }
		///////////////////////////////////////////////////////////////////////
        // Интерфейс IBlockEngine
        ///////////////////////////////////////////////////////////////////////
		public virtual int[] KeySizes
		{ 
            // Reports a single allowed size. An engine accepting several key lengths must override
            // this.
            get { return new int[]{ KeySize}; }
		}
        // создать ключ
        public virtual BKeyHandle ConstructKey(byte[] key)
        {
            // Creates a key object on the engine's provider directly from the raw bytes, with
            // flags 0.
            return hProvider.GenerateKey(key, 0);
        }
		public virtual IBlockTransform GetEncryption(IKey key)
		{
            // создать ключ в режиме ECB
            BKeyHandle hKey = ConstructKey(key.Value); try {
                // ECB makes each Transform call independent of earlier blocks. If setting the mode
                // fails, the catch destroys the new key before rethrowing. On success the
                // BlockEncryption takes ownership of the key.
                Aladdin.CAPI.CNG.Handle.SetParam(hKey, NS.BCRYPT_CHAINING_MODE, NS.BCRYPT_CHAIN_MODE_ECB, 0);
                return new BlockEncryption(hKey, BlockSize); 
            }
            catch { hKey.Destroy(); throw; }
		}
		public virtual IBlockTransform GetDecryption(IKey key)
		{
            BKeyHandle hKey = ConstructKey(key.Value); try {
                // Same as GetEncryption: a failed mode change destroys the key, and a successful
                // one hands it to BlockDecryption.
                Aladdin.CAPI.CNG.Handle.SetParam(hKey, NS.BCRYPT_CHAINING_MODE, NS.BCRYPT_CHAIN_MODE_ECB, 0);
                return new BlockDecryption(hKey, BlockSize); 
            }
            catch { hKey.Destroy(); throw; }
		}
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Destroying the provider here invalidates further key construction through this
            // engine.
            if (disposing) hProvider.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider;
	}
	
    //////////////////////////////////////////////////////////////////////////
    // Шифрование
    //////////////////////////////////////////////////////////////////////////
	public class BlockCipher : IBlockCipher, IDisposable
	{
		// конструктор (без синхропосылки)
		public BlockCipher(BlockEngine blockEngine, CipherMode mode, PaddingMode padding) 
            : this(blockEngine, mode, padding, null) {}

		// конструктор
		public BlockCipher(
            BlockEngine blockEngine, CipherMode mode, PaddingMode padding, byte[] iv)
		{ 
            // The engine becomes owned by this cipher: Dispose disposes it.
            this.blockEngine = blockEngine;
            this.mode        = mode;
            this.padding     = padding;
            // May be null. Each transform clones it in Init, so every message starts from this
            // value.
            this.iv          = iv;
        }
		///////////////////////////////////////////////////////////////////////
        // Интерфейс IBlockCipher
        ///////////////////////////////////////////////////////////////////////
		public virtual IBlockEngine BlockEngine
		{
			get { return blockEngine; }
		}
		public virtual CipherMode Mode
		{ 
			get { return mode; }
		}
		public virtual PaddingMode Padding
		{ 
			get { return padding; } 
		}
		public virtual byte[] IV 
		{ 
			get { return iv; }
		}
		public virtual int BlockSize       
		{ 
			// BlockSize, KeySize and KeySizes forward to the engine.
			get { return BlockEngine.BlockSize; } 
		}
		public virtual int KeySize         
		{ 
			get { return BlockEngine.KeySize; } 
		}
		public virtual int[] KeySizes      
		{ 
			get { return BlockEngine.KeySizes; }
		}
        // создать ключ в режиме шифрования
        internal BKeyHandle ConstructKey(byte[] key)
        {
            // Maps CBC to CBC and CFB to CFB, and every other mode to ECB. For CFB it also sets
            // the message block length to BlockSize, for example 16 for a 16-byte block. If either
            // SetParam throws, the new key is destroyed before rethrowing.
            BKeyHandle hKey = blockEngine.ConstructKey(key); try 
            {
                // указать режим шифрования
                string name = (mode == CipherMode.CBC) ? NS.BCRYPT_CHAIN_MODE_CBC : 
                    (mode == CipherMode.CFB) ? NS.BCRYPT_CHAIN_MODE_CFB : NS.BCRYPT_CHAIN_MODE_ECB; 
                // This is the static Handle helper, whose string overload appends a two-byte
                // terminator.
                Handle.SetParam(hKey, NS.BCRYPT_CHAINING_MODE, name, 0);
                // режим CFB обрабатывает блоки целиком
                if (mode == CipherMode.CFB) Handle.SetParam(hKey, 
                    NS.BCRYPT_MESSAGE_BLOCK_LENGTH, (uint)BlockSize, 0); return hKey;
            }
            catch { hKey.Destroy(); throw; }
        }
		public virtual ITransform GetEncryption(IKey key)
		{
			// A missing key value is rejected here, before any native key is created.
			if (key.Value == null)
                throw new CryptographicException(unchecked((int)0x80090003));
            // The returned transform has no key yet; its Init builds one.
            return new CipherEncryption(this, key);
		}
		public virtual ITransform GetDecryption(IKey key)
		{
            if (key.Value == null) 
                throw new CryptographicException(unchecked((int)0x80090003));
            return new CipherDecryption(this, key);
		}
		/////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) 
            {
                // Guards against a null engine before disposing it.
                if (blockEngine != null) blockEngine.Dispose();
            }
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        //////////////////////////////////////////////////////////////////
        // Переменные класса
        //////////////////////////////////////////////////////////////////
        private BlockEngine blockEngine;
        private CipherMode mode; private PaddingMode padding; private byte[] iv;
	}
    internal partial class CipherEncryption : ITransform, IDisposable
    {
        // конструктор
        public CipherEncryption(BlockCipher cipher, IKey key)
        {
            // Holds no native resources until Init.
            this.cipher = cipher; this.key = key;
        }
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс ITransform
        /////////////////////////////////////////////////////////////////////////
        public virtual int BlockSize
        {
            get { return cipher.BlockSize; }
        }
        public virtual void Init()
        {
            // Creates a fresh key handle for each message. Finish destroys it, so every message
            // needs its own Init.
            hKey = cipher.ConstructKey(key.Value);
            // проверить наличие синхропосылки
            if (cipher.IV != null) iv = (byte[])cipher.IV.Clone();
        }
        public virtual int Finish(byte[] data, 
            int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            try { // получить размер блока
                // Splits the input into whole blocks and a tail. With blockSize 16 and dataLen 37,
                // blockLen is 32 and goes through Transform, leaving 5 bytes for the final call.
                int blockSize = BlockSize;

                // размер полных блоков данных
                int blockLen = (dataLen / blockSize) * blockSize;
                int bufLen   = Transform(data, dataOff, blockLen, buf, bufOff);

                // обработать полные блоки
                dataOff += blockLen; dataLen -= blockLen; bufOff += bufLen;

                // проверить наличие данных
                byte[] tmp = new byte[blockSize];

                // выполнить шифрование
                int outLen = (int)hKey.Encrypt(iv, 
                    data, (uint)dataOff, (uint)dataLen, 1, tmp, 0);
                
                // увеличить размер выходных данных
                outLen = (cipher.Padding == PaddingMode.PKCS7) ? outLen : dataLen;

                // скопировать результат
                Array.Copy(tmp, 0, buf, bufOff, outLen); 
                // Returns the total output. In the example, 32 plus 16 gives 48 with PKCS7, and 32
                // plus 5 gives 37 without it.
                return outLen + bufLen;
            }
            finally { hKey.Destroy(); }
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Runs after Finish as a repeat Destroy on the already cleared handle.
            if (disposing) hKey.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        private BlockCipher cipher; private IKey key;
        private byte[] iv; private BKeyHandle hKey;
    }
    internal partial class CipherDecryption : ITransform, IDisposable
    {
        // конструктор
        public CipherDecryption(BlockCipher cipher, IKey key)
        { 
            this.cipher = cipher; this.key = key; 
        }
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс ITransform
        /////////////////////////////////////////////////////////////////////////
        public virtual int BlockSize
        {
            get { return cipher.BlockSize; }
        }
        public virtual void Init()
        {
            // As with encryption, a fresh key handle is created per message and Finish destroys
            // it.
            hKey = cipher.ConstructKey(key.Value);
            // проверить наличие синхропосылки
            if (cipher.IV != null) iv = (byte[])cipher.IV.Clone();
        }
        public virtual int Finish(byte[] data, 
            int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // With PKCS7, input that is empty while lastBlock is null is rejected, as is a length
            // that is not a multiple of BlockSize. All given bytes then go through Transform.
            // Finally lastBlock is decrypted with flags 1 into buf after them, and the length
            // reported by the key is added to the Transform count.
            try { // проверить наличие заполнения
                // Without padding, whole blocks go through Transform. The tail is copied into a
                // zeroed block buffer, decrypted as a full block in place, and only dataLen bytes
                // are copied out. With blockSize 16 and dataLen 21, that is 16 bytes plus 5 bytes,
                // returning 21.
                if (cipher.Padding != PaddingMode.PKCS7)
                {
                    // получить размер блока
                    int blockSize = BlockSize;

                    // размер полных блоков данных
                    int blockLen = (dataLen / blockSize) * blockSize;
                    int bufLen   = Transform(data, dataOff, blockLen, buf, bufOff);

                    // обработать полные блоки
                    dataOff += blockLen; dataLen -= blockLen; bufOff += bufLen;

                    // проверить наличие данных
                    byte[] tmp = new byte[blockSize];
            
                    // скопировать последний блок
                    Array.Copy(data, dataOff, tmp, 0, dataLen);

                    // расшифровать блок
                    hKey.Decrypt(iv, tmp, 0, (uint)blockSize, 1, tmp, 0);

                    // вернуть результат
                    Array.Copy(tmp, 0, buf, bufOff, dataLen); 
                    // Total equals the input length, because no padding is removed on this path.
                    return bufLen + dataLen;
                }
                // обработать отсутствие данных
                if (dataLen == 0 && lastBlock == null) 
                    throw new System.IO.InvalidDataException();

                // проверить кратность размера
                if (dataLen % BlockSize != 0) 
                    throw new System.IO.InvalidDataException();
                
                // обработать полные блоки
                int len = Transform(data, dataOff, dataLen, buf, bufOff);
                
                // сместить выходной буфер
                bufOff += len;

                // расшифровать последний блок
                return ((int)hKey.Decrypt(iv, lastBlock, 0, 
                    (uint)BlockSize, 1, buf, (uint)bufOff) + len); 
            }
            finally { hKey.Destroy(); }
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Frees the key only if Finish has not already cleared it.
            if (disposing) hKey.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        private BlockCipher cipher; private IKey key;
        private byte[] iv; private BKeyHandle hKey;
        /// <summary>
        /// Used as the final block in the PKCS7 path. Finish rejects empty input while this is
        /// null.
        /// </summary>
        private byte[] lastBlock;
    }
}
