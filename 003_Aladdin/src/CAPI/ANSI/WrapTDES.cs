/*
 * Wraps and unwraps a two-key or three-key Triple DES key under a Triple DES key. EncryptKey
 * widens a 16-byte key to 24 bytes, forces odd parity on every byte and appends 8 bytes of its
 * SHA-1 digest. It encrypts those 32 bytes in CBC under a random vector, prepends the vector,
 * reverses all 40 bytes and encrypts them again with a fixed vector. DecryptKey accepts only 40
 * bytes, reverses these steps, and checks the digest and parity before it returns a 24-byte key.
 */
using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Logging;

using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI
{
    ///////////////////////////////////////////////////////////////////////////
    // Алгоритм обертывания 3DES ANSI X9.42 3DES KeyWrap
    // (References: ANSI TR X9.84-2003, X9.42-2003, RFC-3217, 3394, 3537, RFC-4357)
    // \note Ссылки: ANSI TR X9.84-2003, X9.42-2003, RFC-3217, 3394, 3537, RFC-4357)
    public class WrapTDES : IKeyWrap
    {
        ///////////////////////////////////////////////////////////////////////
        // Получить размер ключа в байтах
        #region WrapTDES.KeySize

        public int KeySize                     // Размер ключа в байтах
        {
            // 24 bytes is the preferred wrapping key size; KeySizes also admits 16.
            get { return 24; }                 // (ANSI TR X9.84-2003, FIPS PUB 196)
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////
        // Допустимые размеры ключа в байтах
        #region WrapTDES.KeySizes

        public int[] KeySizes                  // Допустимые размеры ключа
        {
            get                                // (ANSI TR X9.84-2003, FIPS PUB 196)
            { 
                // A new array is built on every read, so changes made by a caller are not seen
                // later.
                return new int[] {             // (ANSI TR X9.84-2003, FIPS PUB 196)
                   16,                         // 16 байт (2-Key TripleDES Key)
                   24                          // 24 байт (3-Key TripleDES Key)
                }; 
            }                                  
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////
        // Зашифровать ключ
        #region WrapTDES.EncryptKey (IKeyWrap Members)

        public byte[] EncryptKey(IRand rand,       // Генератор случайных чисел
            IKey key, IKey wrappedKey)     // Обертывающий и обертываемый ключи
        {
            // проверить обертываемый ключ
            byte[] value = wrappedKey.Value;   // Проверить размер ключа
            // A key whose value cannot be read out is reported as unextractable, not as a wrong
            // key type.
            if (value == null) throw new UnextractableKeyException();
            // Only two-key (16-byte) or three-key (24-byte) values are wrapped; any other length
            // fails before random bytes are drawn.
            if (value.Length != 16 && value.Length != 24) throw new InvalidKeyTypeException();

            // задать исходный ключ защиты данных и антиспуфинга
            byte[] kek = new byte[24]; byte[] mac = new byte[32];
            Array.Copy(value, 0, kek, 0, value.Length);
            // A 16-byte key K1K2 is stored as K1K2K1 by copying its first 8 bytes to offset 16.
            // The wrapped form is therefore always 24 bytes, and DecryptKey returns 24 bytes even
            // for a two-key input.
            if (value.Length == 16) Array.Copy(value, 0, kek, 16, 8);

            // откорректировать ключ защиты данных
            for (int i = 0, sum, j; i < 24; i++)
            {
                // Bit 0 is cleared and bits 7 to 1 are XOR-counted; if their count is even, bit 0
                // is set. Every byte therefore ends with an odd number of one bits, for example
                // 0x00 becomes 0x01 and 0x03 becomes 0x02.
                kek[i] &= 0xFE; for (j = 7, sum = 0; j > 0; j--) sum ^= (kek[i] >> j) & 1;
                if (sum == 0) kek[i] |= 1;
            }

            // выработать имитовставку
            byte[] hkek = Crypto.HashData(new SHA1(), kek, 0, 24);

            // указать случайный вектор инициализации
            byte[] iv = new byte[8]; rand.Generate(iv, 0, 8);

            // добавить имитовставку
            Array.Copy(kek, 0, mac, 0, 24);
            // The block is the adjusted key followed by the first 8 digest bytes: four whole
            // 8-byte blocks, so no cipher padding is needed.
            Array.Copy(hkek, 0, mac, 24, 8);

            // зашифровать ключ с имитовставкой 
            ICipher cipher = new TDES(CipherMode.CBC, PaddingMode.None, iv);
            // The inner pass runs CBC under the random vector, which is then placed ahead of the
            // 32 ciphertext bytes to make 40.
            mac = Crypto.EncryptData(cipher, key, mac, 0, 32);

            // объединить вектор и данные
            byte[][] prewrap = { iv, mac };

            // повернуть в обратную сторону
            byte[] wrap = CAPI.Tools.ArrayConcat(prewrap);
            // The 40 bytes are reversed before the outer pass; DecryptKey reverses them again
            // right after undoing that pass.
            Array.Reverse(wrap);

            // задать исходный вектор
            iv[0] = 0x4A; iv[1] = 0xDD; iv[2] = 0xA2; iv[3] = 0x2C;
            // These fixed bytes must match the vector that DecryptKey starts from. They are
            // written into the same array the cipher was built with.
            iv[4] = 0x79; iv[5] = 0xE8; iv[6] = 0x21; iv[7] = 0x05;

            // зашифровать повторно
            return Crypto.EncryptData(cipher, key, wrap, 0, wrap.Length);
        }
        #endregion
        #region WrapTDES.DecryptKey (IKeyWrap Members)

        /// <summary>
        /// Only a 40-byte input is accepted: 8 vector bytes, 24 key bytes and 8 digest bytes.
        /// </summary>
        public IKey DecryptKey(            // Расшифровать ключ
            IKey key,                      // Обертывающий ключ шифрования
            byte[] wrappedCEK)             // Защищенный ключ шифрования
        {
            // проверить длину зашифрованного ключа
            if (wrappedCEK.Length != 40) throw new InvalidDataException();

            // задать исходный вектор 
            byte[] iv = new byte[8] {      // начальный вектор защиты данных
                0x4A, 0xDD, 0xA2, 0x2C, 0x79, 0xE8, 0x21, 0x05
            };

            // расшифровать данные защиты данных
            ICipher ecb = new TDES(CipherMode.CBC, PaddingMode.None, iv);
            // The outer pass is undone with the fixed vector. After reversal the first 8 bytes are
            // the random vector, which is copied into the array this cipher was constructed with,
            // and the remaining 32 bytes are decrypted next.
            byte[] unwrap = Crypto.DecryptData(ecb, key, wrappedCEK, 0, 40);

            // развернуть данные
            Array.Reverse(unwrap);

            // извлечь вектор инициализации 
            Array.Copy(unwrap, 0, iv, 0, 8);

            // расшифровать ключ и имитовставку
            byte[] mac = Crypto.DecryptData(ecb, key, unwrap, 8, 32);

            // выработать имитовставку
            byte[] code = Crypto.HashData(new SHA1(), mac, 0, 24);

            // проверить целостность
            if (!CAPI.Tools.ArrayEquals(code, 0, mac, 24, 8)) throw new InvalidDataException();

            // проверить четность ключа
            for (int i = 0, sum, j; i < 24; i++)
            {
                // Unlike the encoder, this counts all eight bits, including the parity bit, and
                // rejects any byte with even parity; it runs only after the digest has matched.
                for (j = 7, sum = 0; j >= 0; j--) sum ^= (mac[i] >> j) & 1;
                if (sum == 0) throw new InvalidDataException();
            }

            // указать исходное значение ключа
            Array.Resize(ref mac, 24);

            // вернуть ключ защиты данных
            return Key.FromBinary(mac);
        }
        #endregion
    }
}
