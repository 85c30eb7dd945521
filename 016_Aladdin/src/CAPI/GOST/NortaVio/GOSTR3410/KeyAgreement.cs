using Aladdin.ASN1;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI.GOST.NortaVio.GOST28147;
using Aladdin.CAPI.GOST.GOSTR3410;
using System;
namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
    // Алгоритм выработки общего ключа
    public class KeyAgreement : IKeyAgreement
    {
        // Параметры выработки общего ключа
        private String wrapOID;
        // Идентификатор таблицы подстановок
        private String sboxOID;
        /// <summary>
        /// Both OIDs are stored unchecked; an unsupported wrapOID surfaces only later, as
        /// NotSupportedException from Transmit or Recieve, and never from Generate.
        /// </summary>
        public KeyAgreement(string wrapOID, string sboxOID)
        {
            // Сохранить переданные параметры
            this.wrapOID = wrapOID;
            // Сохранить переданные параметры
            this.sboxOID = sboxOID;
        }

        // Построить генератор ключей
        protected virtual ISoftwareKeyPairGenerator GetKeyGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
        {
            // Построить генератор ключей
            return new KeyPairGenerator(rand, factory, keyFactory);
        }

        // Построить выработку общего ключа
        protected virtual IKeyDeriveX GetKeyDerive(String wrapOID)
        {
            // Построить выработку общего ключа
            return new KeyDeriveX();
        }

        // Построить трансформацию ключей
        protected virtual IKeyWrap GetKeyWrap(String wrapOID, String sboxOID, byte[] ukm)
        {
            // Проверить
            if (wrapOID == "1.2.643.2.2.13.0")
                return new KeyWrap(sboxOID, ukm);
            // Проверить
            if (wrapOID == "1.2.643.2.2.13.1")
                return new KeyDiversifyWrap(sboxOID, ukm);
            // Алгоритм не поддерживается
            return null;
        }

        // Получить параметры выработки общего ключа
        //
        // privateKey - закрытый ключ отправителя
        // publicKey  - открытый ключ получателя
        // rand       - генератор случайных чисел
        //
        // random     - результат выработки общего ключа
        // originator - открытый ключ отправителя
        //
        // Возвращает временный закрытый ключ отправителя
        //
        public IPrivateKey Generate(
                      IPrivateKey privateKey, IPublicKey publicKey, IRand rand,
            out   byte[] random, out SubjectPublicKeyInfo originator)
        {
            // Выработать случайные данные
            IKeyDeriveX derive = GetKeyDerive(wrapOID);
            // Выработать случайные данные
            random = derive.Generate(publicKey, rand);
            // Сформировать пару ключей
            ISoftwareKeyPairGenerator generator = GetKeyGenerator(
                rand, privateKey.Provider.Factory, privateKey.KeyFactory
            );
            // Сформировать пару ключей
            IPublicKey publicKeyEx;; IPrivateKey privateKeyEx;
            // Сформировать пару ключей
            generator.Generate(KeyUsage.keyAgreement, out publicKeyEx, out privateKeyEx
            );
            // If encoding fails, the ephemeral private key is disposed before rethrowing so it
            // cannot leak. The public key is disposed on every path because only its encoded form
            // is returned.
            try
            {
                // Закодировать открытый ключ
                originator = PKI.EncodePublicKey(publicKeyEx);
                // Вернуть результат
                return privateKeyEx;
            }
            catch // Ошибка кодирования
            {
                // Освободить ключи
                privateKeyEx.Dispose(); throw;
            }
            // Освободить ключи
            finally { publicKeyEx.Dispose(); }
        }

        // Выработка общего ключа
        //
        // privateKey - закрытый ключ отправителя
        // publicKey  - открытый ключ получателя
        // rand       - генератор случайных чисел
        // key        - передаваемый ключ
        // random     - результат выработки общего ключа
        //
        // Возвращает зашифрованный ключ
        //
        public byte[] Transmit(IPrivateKey privateKey, IPublicKey publicKey, IRand rand, IKey key, byte[] random)
        {
            // Выработать случайные данные
            IKeyDeriveX derive = GetKeyDerive(wrapOID);
            // Построить трансформацию ключей
            IKeyWrap wrap = GetKeyWrap(wrapOID, sboxOID, random);
            // Построить трансформацию ключей
            if (wrap == null) throw new NotSupportedException();
            // Выработать общий ключ
            IKey hash = derive.DeriveKey(privateKey, publicKey, random);
            // The wrapped output is read as 8 bytes of UKM, then 32 bytes of encrypted key at
            // offset 8, then a 4-byte MAC at offset 40, so it must be at least 44 bytes long. Only
            // the 32-byte key and the MAC are encoded, because the receiver already holds the UKM
            // as random.
            try
            {
                // Зашифровать ключи
                byte[] encryptedKey = wrap.EncryptKey(rand, hash, key);
                // Определить длину зашифрованных данных
                byte[] encrypted = new byte[32];
                // Определить длину зашифрованного имита
                byte[] macKey = new byte[4];
                // Скопировать зашифрованные данные
                Array.Copy(encryptedKey, 8, encrypted, 0, 32);
                // Скопировать имит ключа
                Array.Copy(encryptedKey, 40, macKey, 0, 4);
                // Закодировать данные
                EncryptedKey encodable = new EncryptedKey(new OctetString(encrypted), null, new OctetString(macKey));
                // Сохранить зашифрованные данные
                return encodable.Encoded;
            }
            // Закрыть ключ
            finally { if (hash != null) hash.Dispose(); }
        }

        // Продолжение выработки общего ключа
        //
        // privateKey   - закрытый ключ отправителя
        // publicKey    - открытый ключ получателя
        // random       - результат выработки общего ключа
        // encryptedKey - зашифрованный ключ
        //
        // Возвращает расшифрованный ключ
        //
        public IKey Recieve(
            IPrivateKey privateKey, IPublicKey publicKey, byte[] random, byte[] encryptedKey)
        {
            // Выработать случайные данные
            IKeyDeriveX derive = GetKeyDerive(wrapOID);
            // Раскодировать зашифрованный ключ
            EncryptedKey encodable = new EncryptedKey(Encodable.Decode(encryptedKey));
            // Сохранить зашифрованные данные и имит
            byte[] encrypted = encodable.Encrypted.Value;
            // Сохранить зашифрованные данные и имит
            byte[] macKey = encodable.MacKey.Value;
            // Сохранить зашифрованные данные и имит
            byte[] storage = Aladdin.CAPI.Tools.ArrayConcat<byte>(random, encrypted, macKey);
            // Построить трансформацию ключей
            IKeyWrap wrap = GetKeyWrap(wrapOID, sboxOID, null);
            // Построить трансформацию ключей
            if (wrap == null) throw new NotSupportedException();
            // Выработать общий ключ
            IKey hash = derive.DeriveKey(privateKey, publicKey, random);
            // The storage passed here is rebuilt in the same order the sender produced: random,
            // then the 32-byte encrypted key, then the 4-byte MAC. Changing that order breaks
            // decryption.
            try
            {
                // Расшифровать ключ
                return wrap.DecryptKey(hash, storage);
            }
            // Закрыть ключ
            finally { if (hash != null) hash.Dispose(); }
        }
    }
}
