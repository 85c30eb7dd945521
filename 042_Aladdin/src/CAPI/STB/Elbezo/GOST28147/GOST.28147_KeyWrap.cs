/*
 * Wraps a key value under a 32-byte key-encryption key with a GOST 28147 block cipher in ECB mode
 * and an imito MAC, both built from the substitution-table identifier given to the constructor.
 * EncryptKey returns the ciphertext followed by the MAC of the plaintext key. DecryptKey decrypts
 * the first 32 bytes and checks the MAC bytes that follow. The virtual factory methods let
 * subclasses supply other cipher or MAC instances.
 */
using System.IO;

using PostSharp.Aspects;


namespace Aladdin.CAPI.STB.Elbezo.GOST28147
{
    ///////////////////////////////////////////////////////////////////////////
    // алгоритм согласования ключей ГОСТ 28147
    ///////////////////////////////////////////////////////////////////////////
    public class KeyWrap : IKeyWrap
    {
        // конструктор
        public KeyWrap(string sboxOID)
        {
            // The identifier is kept and passed to both factory methods on every wrap or unwrap
            // call, so each call builds fresh algorithm objects.
            this.sboxOID = sboxOID;
        }

        // параметры алгоритма
        public int KeySize
        { 
            get { return 32; } 
        }

        public int[] KeySizes 
        {
            get { return new int[] { 32 }; } 
        }

        // шифровать ключ
        public byte[] EncryptKey(IRand rand, IKey key, IKey wrappedKey)
        {
            // параметры
            byte[] keyValue = wrappedKey.Value;
            // A null value means the key's bytes cannot be exported, so it cannot be wrapped.
            if (keyValue == null)
                throw new UnextractableKeyException();

            // создать алгоритмы
            IMac   imito  = GetImito (sboxOID); 
            ICipher cipher = GetCipher(sboxOID);

            // вычислить контрольную сумму и зашифровать ключ
            byte[] wrap = Crypto.MacData   (imito,  key, keyValue, 0, keyValue.Length);
            // The MAC is taken over the plaintext key, not the ciphertext, so unwrapping must
            // decrypt before it can verify.
            byte[] ckey = Crypto.EncryptData(cipher, key, keyValue, 0, keyValue.Length);
            
            // закодировать параметры
            return Tools.ArrayConcat(ckey, wrap);
        }

        // дешифровать ключ
        public IKey DecryptKey(IKey key, byte[] wrappedCEK)
        {
            // создать алгоритмы
            IMac   imito  = GetImito (sboxOID);
            ICipher cipher = GetCipher(sboxOID);

            // дешифровать ключ
            byte[] keyValue = Crypto.DecryptData(cipher, key, wrappedCEK, 0, 32);

            // проверить контрольную сумму
            byte[] wrap = Crypto.MacData(imito, key, keyValue, 0, keyValue.Length);
            // Only 4 MAC bytes at offset 32 are compared, so wrappedCEK must hold at least 36
            // bytes: 32 of ciphertext, then the MAC.
            if (!Tools.ArrayEquals(wrap, 0, wrappedCEK, 32, 4))
                throw new InvalidDataException();

            // вернуть ключ
            return Key.FromBinary(keyValue);
        }

        // выполнить гост
        protected virtual ICipher GetCipher(string sboxOID)
        {
            // There is no padding, so the key value's length must suit the cipher's block size.
            return new BlockCipher(sboxOID, CipherMode.ECB, PaddingMode.None, null);
        }

        // вычисление имитовставки
        protected virtual IMac GetImito(string sboxOID)
        {
            return new Imito(sboxOID, new byte[8]);
        }

        // закрытые данные
        private string sboxOID;
    }
}
