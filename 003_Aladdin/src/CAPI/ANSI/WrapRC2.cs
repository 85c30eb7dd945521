/*
 * Wraps and unwraps a content key of 4 to 16 bytes under a 16-byte RC2 key, using two CBC passes.
 * EncryptKey puts a length byte before the key and pads it with random bytes to whole 8-byte
 * blocks. It appends the first 8 bytes of a SHA-1 digest and encrypts the result under a random
 * vector. It then prepends that vector, reverses all bytes and encrypts again with a fixed vector.
 * DecryptKey undoes these steps in reverse order and rejects data whose digest or length byte does
 * not match.
 */
using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Logging;

using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI
{
    ////////////////////////////////////////////////////////////////////////////
    // Алгоритм обертывания RC2 ANSI X9.42 RC2 KeyWrap
    // (References: ANSI TR X9.84-2003, X9.42-2003, RFC-3217, 3394, 3537, RFC-4357)
    // \note Ссылки: ANSI TR X9.84-2003, X9.42-2003, RFC-3217, 3394, 3537, RFC-4357)
    public class WrapRC2 : IKeyWrap
    {
        ///////////////////////////////////////////////////////////////////////
        // Получить размер ключа в байтах
        #region WrapRC2.KeySize

        public int KeySize                     // Размер ключа в байтах
        {
            // Only 16-byte wrapping keys are offered; KeySizes lists the same single value.
            get { return 16; }                 // (ANSI TR X9.84-2003, FIPS PUB 196)
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////
        // Допустимые размеры ключа в байтах
        #region WrapRC2.KeySizes

        public int[] KeySizes                  // Допустимые размеры ключа
        {
            // A new array is built on every read, so a caller that changes it does not affect
            // later reads.
            get { return new int[] { 16 }; }
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////
        // Зашифровать ключ
        #region WrapRC2.EncryptKey (IKeyWrap Members)

        public byte[] EncryptKey(IRand rand,      // Генератор случайных чисел
            IKey key, IKey wrappedKey)    // Обертывающий и обертываемый ключи
        {
            // проверить обертываемый ключ
            byte[] value = wrappedKey.Value;              // Проверить размер ключа
            // A key whose value cannot be read out is reported as unextractable, not as a wrong
            // key type.
            if (value == null) throw new UnextractableKeyException();
            // Only 4 to 16 byte keys pass. The buffer below holds a length byte, the key and
            // random padding up to whole 8-byte blocks: a 16-byte key gives (16/8+1)*8 = 24 bytes
            // with 7 random bytes, and a 7-byte key gives 8 bytes with no padding.
            if (value.Length < 4 || value.Length > 16) throw new InvalidKeyTypeException();

            // выделить буфер для обертываемого ключа
            int length = (value.Length / 8 + 1) * 8; byte[] data = new byte[length];

            // указать длину и значение обертываемого ключа
            data[0] = (byte)value.Length; Array.Copy(value, 0, data, 1, value.Length);

            // задать случайные биты для избыточного заполнения
            rand.Generate(data, 1 + value.Length, data.Length - value.Length - 1);

            // выработать имитовставку
            byte[] hash = Crypto.HashData(new SHA1(), data, 0, data.Length); Array.Resize(ref hash, 8);

            // объединить обертку и имитовставку
            byte[][] pack = { data, hash };
            // The digest covers the whole padded buffer and is cut to 8 bytes before it is
            // appended, so the inner plaintext is always a multiple of 8 and needs no cipher
            // padding: 24 + 8 = 32 bytes for a 16-byte key.
            byte[] wrappedCEK = CAPI.Tools.ArrayConcat(pack); 
            
            // указать случайный вектор инициализации
            byte[] iv = new byte[8]; rand.Generate(iv, 0, 8);

            // защитить данные
            ICipher cipher = new RC2(CipherMode.CBC, PaddingMode.None, iv);
            // The first pass runs CBC under the fresh random vector, and that vector is stored in
            // front of the ciphertext so that DecryptKey can recover it.
            wrappedCEK = Crypto.EncryptData(cipher, key, 
                wrappedCEK, 0, wrappedCEK.Length);

            // объединить вектор и данные
            byte[][] prewrap = { iv, wrappedCEK };
            
            // повернуть в обратную сторону
            byte[] wrap = CAPI.Tools.ArrayConcat(prewrap);
            // The whole vector-plus-ciphertext sequence is reversed before the second pass;
            // DecryptKey reverses it again right after its first decryption.
            Array.Reverse(wrap);

            // задать исходный вектор
            iv[0] = 0x4A; iv[1] = 0xDD; iv[2] = 0xA2; iv[3] = 0x2C;
            // These fixed bytes must equal the vector that DecryptKey builds its first cipher
            // from. They are written into the same array the cipher was constructed with.
            iv[4] = 0x79; iv[5] = 0xE8; iv[6] = 0x21; iv[7] = 0x05;

            // зашифровать повторно
            return Crypto.EncryptData(cipher, key, wrap, 0, wrap.Length);
        }
        #endregion
        #region WrapRC2.DecryptKey (IKeyWrap Members)

        /// <summary>
        /// Expects EncryptKey output whose length is a multiple of 8 and at least 24: the smallest
        /// case is an 8-byte vector, one 8-byte data block and an 8-byte digest.
        /// </summary>
        public IKey DecryptKey(            // Расшифровать ключ
            IKey key,                      // Обертывающий ключ шифрования
            byte[] wrappedCEK              // Защищенный ключ шифрования
            )
        {
            // проверить длину зашифрованного ключа
            if (wrappedCEK.Length % 8 != 0 
                || wrappedCEK.Length < 24) throw new InvalidDataException();

            // задать исходный вектор 
            byte[] iv = new byte[8] {      // начальный вектор защиты данных
                0x4A, 0xDD, 0xA2, 0x2C, 0x79, 0xE8, 0x21, 0x05
            };

            // расшифровать данные защиты данных
            ICipher ecb1 = new RC2(CipherMode.CBC, PaddingMode.None, iv);
            // Undoes the outer pass with the fixed vector; after reversal the data starts with the
            // random vector, followed by the inner ciphertext.
            byte[] unwrap = Crypto.DecryptData(ecb1, key,
                wrappedCEK, 0, wrappedCEK.Length);

            // развернуть данные
            Array.Reverse(unwrap);

            // извлечь вектор инициализации 
            Array.Copy(unwrap, 0, iv, 0, 8); ICipher ecb2 = 
                new RC2(CipherMode.CBC, PaddingMode.None, iv);

            // расшифровать данные
            byte[] data = Crypto.DecryptData(ecb2, key, 
                unwrap, 8, unwrap.Length - 8);

            // выработать имитовставку
            byte[] code = Crypto.HashData(new SHA1(), data, 
                0, data.Length - 8);

            // проверить целостность
            if (!CAPI.Tools.ArrayEquals(code, 0, data, data.Length - 8, 8))
                throw new InvalidDataException();

            // проверить длину ключа
            if (data[0] < 4 || data[0] > 16) throw new InvalidDataException();

            // определить длину ключа
            int length = (int)data[0]; byte[] value = new byte[length];
            // Once the digest matches, the first byte must give a length from 4 to 16, and that
            // many following bytes form the key; the random padding after them is dropped.
            Array.Copy(data, 1, value, 0, length);

            // вернуть созданный ключ
            return Key.FromBinary(value);
        }
        #endregion
    }
}
