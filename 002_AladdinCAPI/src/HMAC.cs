/*
 * Computes a keyed MAC over a wrapped hash algorithm, following the HMAC scheme. Init fits the key
 * to the hash block size and starts the hash with the key XORed with 0x36. Update streams message
 * bytes into that same hash instance. Finish closes this inner hash, then hashes the key XORed
 * with 0x5c followed by the inner digest. Init must run before Update and Finish, because only
 * Init starts the inner hash.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Math;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // HMAC (RFC 2202, RFC 4231)
    ///////////////////////////////////////////////////////////////////////////

    public class HMAC : IMac
    {
        // Конструктор
        public HMAC(IHash algorithm)
        {
            this.algorithm = algorithm;
            blockSize = algorithm.BlockSize;
            // Sized to one hash block so that shorter keys end up zero-padded to the full block.
            key = new byte[blockSize];
        }

        // Размер хэш-значения и ключа
        public int HashSize
        {
            get { return algorithm.HashSize; }
        }
        public virtual int KeySize
        {
            get { return -1;  }
        }
        public int[] KeySizes
        {
            get { return new int[0]; }
        }

        // Инициализация
        public virtual void Init(IKey key)
        {
            // выполнить проверку значение ключа
            if (key.Value == null) throw new UnextractableKeyException();

            // очистить предыдущее значение ключа
            Array.Clear(this.key, 0, blockSize);

            // адаптировать размер ключа
            if (key.Value.Length <= blockSize)
            {
                Array.Copy(key.Value, this.key, key.Value.Length); 
            }
            else
            {
                // Keys longer than a block are replaced by their hash. For example, a 100-byte key
                // with a 64-byte block and a 32-byte hash becomes 32 hash bytes followed by 32
                // zero bytes.
                byte[] hash = Crypto.HashData(algorithm, key.Value, 0, key.Value.Length);
                if (hash.Length <= blockSize)
                    Array.Copy(hash, this.key, hash.Length);
                else 
                    Array.Copy(hash, this.key, blockSize);
            }

            // создать внутреннее контрольное значение
            byte[] temp = (byte[])this.key.Clone();
            // Builds the inner pad, which is each key byte XORed with 0x36.
            for (int i = 0; i < blockSize; i++) temp[i] ^= 0x36;

            // выполнить первый шаг алгоритма
            algorithm.Init();
            algorithm.Update(temp, 0, blockSize);

            // очистить контрольное значение
            for (int i = 0; i < blockSize; i++) temp[i] = 0x00;
        }
        public void Update(byte[] data, int dataOff, int dataLen)
        {
            algorithm.Update(data, dataOff, dataLen);
        }
        /// <summary>
        /// buf must have room for the full outer hash, starting at bufOff.
        /// </summary>
        public int Finish(byte[] buf, int bufOff)
        {
            // выполнить первый шаг
            byte[] temp1 = new byte[algorithm.HashSize];
            
            // n is the inner digest length actually written, which is used to size the outer
            // input.
            int n = algorithm.Finish(temp1, 0);
            
            // создать внешнее контрольное значение
            byte[] temp2 = new byte[blockSize + n];
            // Outer input is the padded key followed by the inner digest, for example 64 + 32 = 96
            // bytes.
            Array.Copy(key, 0, temp2, 0, blockSize);
            Array.Copy(temp1, 0, temp2, blockSize, n);
            
            // модифицировать ключ
            for (int i = 0; i < blockSize; i++)
                temp2[i] ^= 0x5c;
            
            // выполнить второй шаг
            temp1 = Crypto.HashData(algorithm, temp2, 0, temp2.Length);
            
            // очистить контрольное значение
            for (int i = 0; i < blockSize; i++) temp2[i] = 0x00;

            // скопировать контрольное значение
            Array.Copy(temp1, 0, buf, bufOff, temp1.Length);

            // вернуть длину данных
            return temp1.Length;
        }

        // Алгоритм хэширования
        private IHash algorithm;
        private int   blockSize;

        // Ключ алгоритма
        private byte[] key;
    }
}
