using System;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
    /// <summary>
    /// Блочный шифр.
    /// </summary>
    /// 
    [Public]
    [Log(AttributeExclude=true)]
    public class BlockCipher : IBlockCipher
    {
        // алгоритм шифрования блока
        private IBlockEngine blockEngine;

        // режим шифрования
        private CipherMode mode;

        // режим дополнения
        private PaddingMode padding;

        // начальное значение
        private byte[] iv;

        /// <summary>
        /// Создает блочный шифр для заданного алгоритма шифрования блока,
        /// режима шифрования, режима дополнения и начального значения.
        /// </summary>
        /// 
        /// <param name="blockEngine">алгоритм шифрования блока</param>
        /// <param name="mode">режим шифрования</param>
        /// <param name="padding">режим дополнения</param>
        /// <param name="iv">начальное значение</param>
        /// 
        public BlockCipher(IBlockEngine blockEngine,
            CipherMode mode, PaddingMode padding, byte[] iv)
        {
            // The IV array is stored as given and handed to every transform, so changing it after
            // construction affects later transforms.
            this.blockEngine = blockEngine;
            this.mode = mode;
            this.padding = padding;
            this.iv = iv;
        }

        /// <summary>
        /// Алгоритм шифрования блока.
        /// </summary>
        /// 
        /// <see cref="IBlockCipher.BlockEngine"/>
        /// 
        public IBlockEngine BlockEngine { 
            get { return blockEngine; }
        }

        /// <summary>
        /// Режим шифрования.
        /// </summary>
        /// 
        /// <see cref="IBlockCipher.Mode"/>
        /// 
        public CipherMode Mode {
            get { return mode; }
        }

        /// <summary>
        /// Режим дополнения.
        /// </summary>
        /// 
        /// <see cref="IBlockCipher.Padding"/>
        /// 
        public PaddingMode Padding {
            get { return padding; }
        }

        /// <summary>
        /// Начальное значение.
        /// </summary>
        /// 
        /// <see cref="IBlockCipher.IV"/>
        /// 
        public byte[] IV {
            get { return iv; }
        }

        /// <summary>
        /// Размер ключа в битах.
        /// </summary>
        /// 
        /// <see cref="ICipher.KeySize"/>
        /// 
        public int KeySize {
            // Key sizes come straight from the block engine; the mode adds no constraint of its
            // own.
            get { return blockEngine.KeySize; }
        }

        /// <summary>
        /// Возможные размеры ключа в битах.
        /// </summary>
        /// 
        /// <see cref="ICipher.KeySizes"/>
        /// 
        public int[] KeySizes {
            get { return blockEngine.KeySizes; }
        }

        /// <summary>
        /// Класс, реализующий интерфейс <see cref="ITransform"/>
        /// для зашифрования в заданном режиме.
        /// </summary>
        /// 
        /// <param name="key">ключ зашифрования</param>
        /// 
        /// <returns>
        /// объект зашифрования
        /// </returns>
        /// 
        /// <exception cref="Exception">
        /// неверный размер ключа
        /// </exception>
        /// 
        /// <see cref="IBlockCipher.GetEncryption"/>
        /// 
        public virtual ITransform GetEncryption(IKey key)
        {
            // создать режим зашифрования
            BlockMode encryption = null;
            // Only ECB, CBC, CFB and OFB are handled; any other mode leaves the transform null and
            // the method returns null rather than throwing.
            switch (mode)
            {
            case CipherMode.ECB:
                encryption = new EncryptionECB(blockEngine, key);
                // With no padding the bare mode is returned, so the caller must supply data whose
                // length the mode accepts; the padding switch below is never reached for this
                // case.
                if (padding == PaddingMode.None)
                    return encryption;
                break;
            case CipherMode.CBC:
                encryption = new EncryptionCBC(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return encryption;
                break;
            case CipherMode.CFB:
                encryption = new EncryptionCFB(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return encryption;
                break;
            case CipherMode.OFB:
                // The same OFB class serves both directions, since OFB only XORs a keystream
                // produced by encrypting the chaining value, so encryption and decryption are one
                // operation.
                encryption = new OFB(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return encryption;
                break;
            }
            // Reached only when the mode is not one of the four above.
            if (encryption == null)
                return null;

            // установить режим дополнения
            switch (padding)
            {
            // PKCS7 is the only padding wrapped here; any other padding value with a supported
            // mode yields null, even though the mode object was already built.
            case PaddingMode.PKCS7:
                return new EncryptionPKCS7(encryption);
            }
            return null;
        }

        /// <summary>
        /// Класс, реализующий интерфейс <see cref="ITransform"/>
        /// для расшифрования в заданном режиме.
        /// </summary>
        /// 
        /// <param name="key">ключ расшифрования</param>
        /// 
        /// <returns>
        /// объект расшифрования
        /// </returns>
        /// 
        /// <exception cref="Exception">
        /// неверный размер ключа
        /// </exception>
        /// 
        /// <see cref="IBlockCipher.GetDecryption"/>
        /// 
        public virtual ITransform GetDecryption(IKey key)
        {
            // создать режим расшифрования
            BlockMode decryption = null;
            // Mirrors GetEncryption case for case, so a mode or padding added to one method must
            // be added to the other, or one direction returns null for a combination the other
            // accepts.
            switch (mode)
            {
            case CipherMode.ECB:
                decryption = new DecryptionECB(blockEngine, key);
                if (padding == PaddingMode.None)
                    return decryption;
                break;
            case CipherMode.CBC:
                decryption = new DecryptionCBC(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return decryption;
                break;
            case CipherMode.CFB:
                decryption = new DecryptionCFB(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return decryption;
                break;
            case CipherMode.OFB:
                // OFB is shared with encryption for the same reason: the keystream does not depend
                // on the data, so one class serves both directions.
                decryption = new OFB(blockEngine, key, iv);
                if (padding == PaddingMode.None)
                    return decryption;
                break;
            }
            if (decryption == null)
                return null;

            // установить режим дополнения
            switch (padding)
            {
            case PaddingMode.PKCS7:
                // Padding removal wraps the decryption mode, so it sees the plaintext only after
                // the chaining mode has undone the encryption.
                return new DecryptionPKCS7(decryption);
            }
            return null;
        }
    }
}
