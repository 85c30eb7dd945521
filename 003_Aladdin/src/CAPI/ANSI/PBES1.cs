using System;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
    // PBES1-алгоритм шифрования
    public abstract class PBES1 : ICipher
    {
        // конструктор
        protected PBES1(IHash hashAlgorithm, byte[] salt, int iterations)
        {
            // создать алгоритм вывода ключа
            this.algorithm = new PBKDF1(hashAlgorithm, salt, iterations);
        }
        // создать алгоритм шифрования
        protected abstract ICipher CreateCipher(byte[] iv);

        // размер ключа
        protected abstract int KeyLength { get; }
        // размер блока
        protected abstract int BlockLength { get; }

        // размер ключей
        public int KeySize { get { return -1; } }
        /// <summary>
        /// The key length is fixed by the derived key, so no external key sizes are advertised.
        /// </summary>
        public int[] KeySizes { get { return new int[0] {}; } }

        // получить алгоритм зашифрования
        public ITransform GetEncryption(IKey password)
        {
            // получить ключ зашифрования
            using (IKey key = algorithm.DeriveKey(
                password, KeyLength + BlockLength
            ))
            {
                // проверить ключ
                if (key.Value == null) throw new UnextractableKeyException();

				// разделить данные
				byte[] keyAndIv = new byte[KeyLength]; Array.Copy((Array)key.Value, 0, (Array)keyAndIv, 0, keyAndIv.Length);
				// The derived bytes are split with the key first and the initial vector next; for
				// DES, 16 bytes give key 0..7 and IV 8..15.
				byte[] iv       = new byte[BlockLength]; Array.Copy((Array)key.Value, keyAndIv.Length, (Array)iv, 0, iv.Length);

				// получить алгоритм
				return CreateCipher(iv).GetEncryption(Key.FromBinary(keyAndIv));
            }
        }
		// получить алгоритм расшифрования
		public ITransform GetDecryption(IKey password)
		{
            // получить ключ расшифрования
            using (IKey key = algorithm.DeriveKey(
                password, KeyLength + BlockLength)
            )
			{
				// проверить ключ
				if (key.Value == null) throw new UnextractableKeyException();

				// разделить данные
				byte[] keyAndIv = new byte[KeyLength]; Array.Copy((Array)key.Value, 0, (Array)keyAndIv, 0, keyAndIv.Length);
				// The split must match encryption exactly, or decryption gets a different key or
				// IV.
				byte[] iv       = new byte[BlockLength]; Array.Copy((Array)key.Value, keyAndIv.Length, (Array)iv, 0, iv.Length);

				// получить алгоритм
				return CreateCipher(iv).GetDecryption(Key.FromBinary(keyAndIv));
			}
        }

        // алгоритм вывода ключа
        IKeyDerive algorithm;
    }
}
