/*
 * Derives a fresh 32-byte key from the current one by decrypting a fixed 32-byte constant under
 * that key. The overload that takes an IV first does this derivation, then encrypts the IV in
 * place under the new key. The caller's array is therefore overwritten, and the IV goes with the
 * derived key rather than the old one. Both overloads return the derived key, and the key passed
 * in is used only to build the decrypting transform.
 */
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
    ///////////////////////////////////////////////////////////////////////
    // Шифры
    ///////////////////////////////////////////////////////////////////////
    static class Primitives
    {
        ///////////////////////////////////////////////////////////////////////
        // Развертывание мастер-ключа
        ///////////////////////////////////////////////////////////////////////
        public static IKey KeyMeshing(IBlockEngine blockEngine, IKey key)
        {
            // вектор инициализации
            byte[] iv = new byte[]
            {
                    0x69, 0x00, 0x72, 0x22, 0x64, 0xC9, 0x04, 0x23,
                    0x8D, 0x3A, 0xDB, 0x96, 0x46, 0xE9, 0x2A, 0xC4,
                    0x18, 0xFE, 0xAC, 0x94, 0x00, 0xED, 0x07, 0x12,
                    0xC0, 0x86, 0xDC, 0xC2, 0xEF, 0x4C, 0xA9, 0x2B
            };
            // создать преобразование
            IBlockTransform transform = blockEngine.GetDecryption(key);

            // выделить память под ключ
            byte[] buffer = new byte[32]; key = Key.FromBinary(buffer);

            // выполнить развертывание
            transform.Transform(iv,  0, buffer,  0);
            // Four calls at offsets 0, 8, 16 and 24 process the constant in 8-byte blocks, the
            // GOST 28147-89 block size, and fill all 32 bytes of the new key.
            transform.Transform(iv,  8, buffer,  8);
            transform.Transform(iv, 16, buffer, 16);
            transform.Transform(iv, 24, buffer, 24);
            
            // вернуть развернутый ключ
            return key;
        }
        ///////////////////////////////////////////////////////////////////////
        // Развертывание мастер-ключа
        ///////////////////////////////////////////////////////////////////////
        public static IKey KeyMeshing(IBlockEngine blockEngine, IKey key, byte[] iv)
        {
            // развернуть ключ шифрования
            key = KeyMeshing(blockEngine, key);

            // создать преобразование
            IBlockTransform transform = 
                blockEngine.GetEncryption(key);

            // зашифровать вектор
            transform.Transform(iv, 0, iv, 0);

            // вернуть ключ
            return key;
        }
    }
}
