/*
 * Wraps a content-encryption key (CEK) under a password: the password is hashed, a prefix of the
 * hash becomes the key-encryption key (KEK), and that one KEK both encrypts the CEK and keys a MAC
 * over the associated data followed by the plaintext CEK. EncryptContainer packs the key OID,
 * data, encrypted CEK and MAC into a PbeContainer. DecryptContainer reverses this, checking the
 * OID, decrypting, recomputing the MAC and comparing. EncryptKey always passes empty data, and
 * DecryptKey decodes the ASN.1 bytes first and drops the returned data.
 */
using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS9;
using Aladdin.ASN1.PBE;
using Aladdin.Logging;
using Aladdin.CAPI.GOST.NortaVio;

namespace Aladdin.CAPI.PBE
{
    /// <summary>
    /// Обертыватель ключа с PBE (PKCS##5/7)
    /// </summary>

    public class KeyWrap : IKeyWrap
    {
        // Конструктор
        public KeyWrap(String keyOID, IHash hashAlgorithm, IMac macAlgorithm, ICipher cipherAlgorithm)
        {
            // All four values are fixed here and never changed, so one instance gives the same KEK
            // and MAC for the same password and inputs.
            this.keyOID = keyOID; this.hashAlgorithm = hashAlgorithm;
            this.macAlgorithm = macAlgorithm; this.cipherAlgorithm = cipherAlgorithm;
        }
        /// <summary>
        /// Gives -1 and an empty list instead of fixed sizes; the KEK length comes from the
        /// cipher's sizes and the hash length.
        /// </summary>
        public int KeySize { get { return -1; } }
        public int[] KeySizes { get { return new int[] {}; } }

        // Зашифровать/закрыть ключ на пароле/шаблоне
        internal PbeContainer EncryptContainer(Byte[] password, Byte[] CEK, Byte[] data)
        {
            // Построить ключи встраивания и имитозащиты
            Byte[] hash1 = Crypto.HashData(hashAlgorithm, password, 0, password.Length);

            // Takes the largest cipher key size that fits in the hash: sizes {16, 24, 32} give 32
            // with a 32-byte hash and 16 with a 20-byte hash. If no size fits, KEK_len stays 0.
            Int32 KEK_len = 0; foreach (int kek in cipherAlgorithm.KeySizes)
                if (kek <= hash1.Length && KEK_len < kek) KEK_len = kek;
            // The KEK is the first KEK_len bytes of the password hash; the rest of the hash is not
            // used.
            Byte[] KEK = new Byte[KEK_len]; Array.Copy(hash1, 0, KEK, 0, KEK.Length);

            // Построить имитовставку
            Byte[] mac_data = new Byte[data.Length + CEK.Length];
            Array.Copy(data, 0, mac_data, 0, data.Length);
            Array.Copy(CEK,  0, mac_data, data.Length, CEK.Length);
            // The MAC uses the same KEK as the cipher below, so both depend only on the password.
            Byte[] mac = Crypto.MacData(macAlgorithm, Key.FromBinary(KEK), mac_data, 0, mac_data.Length);

            // Встроить CEK в контейнер
            Byte[] encrypted = Crypto.EncryptData(cipherAlgorithm, Key.FromBinary(KEK), CEK, 0, CEK.Length);

            // Вернуть построенные данные
            return new PbeContainer(keyOID, new OctetString(data), new OctetString(encrypted), new OctetString(mac));
        }

        // Раскрыть/расшифровать ключ на пароле/шаблоне
        internal Byte[] DecryptContainer(Byte[] password, PbeContainer container, out Byte[] data)
        {
            // Проверить правильность типов алгоритма
            if (keyOID != null && container.OID.Value != keyOID) throw new InvalidDataException();

            // Получить закрытые значения
            Byte[] encrypted = container.Encrypted.Value;
            // The out value is set before any check, so it is assigned even when a later step
            // throws.
            data = container.Data.Value;

            // Построить ключи встраивания и имитозащиты
            Byte[] hash1 = Crypto.HashData(hashAlgorithm, password, 0, password.Length);

            // Must match the derivation in EncryptContainer exactly, or the KEK differs and the
            // MAC check fails.
            Int32 KEK_len = 0; foreach (int kek in cipherAlgorithm.KeySizes)
                if (kek <= hash1.Length && KEK_len < kek) KEK_len = kek;
            Byte[] KEK = new Byte[KEK_len]; Array.Copy(hash1, 0, KEK, 0, KEK.Length);

            // Раскрыть CEK из контейнера
            Byte[] CEK = Crypto.DecryptData(cipherAlgorithm, Key.FromBinary(KEK), encrypted, 0, encrypted.Length);

            // Расчитать имитовставку данных
            Byte[] mac_data = new Byte[data.Length + CEK.Length];
            // The MAC input is built as data then CEK, the same order as when wrapping.
            Array.Copy(data, 0, mac_data, 0, data.Length);
            Array.Copy(CEK,  0, mac_data, data.Length, CEK.Length);
            Byte[] mac = Crypto.MacData(macAlgorithm, Key.FromBinary(KEK), mac_data, 0, mac_data.Length);

            // Проверить имитовставку
            Byte[] mac1 = container.Mac.Value; if (mac.Length != mac1.Length) throw new AuthenticationException();
            // A wrong password or changed data, ciphertext or MAC gives a mismatch. The loop
            // throws at the first byte that differs.
            for (int i = 0; i < mac.Length; i++) if (mac[i] != mac1[i]) throw new AuthenticationException();

            // Вернуть ключ
            return CEK;
        }

        // Зашифровать/закрыть ключ на пароле/шаблоне
        public Byte[] EncryptKey(IRand rand, IKey password, IKey CEK)
        {
            // Проверить допустимость ключей
            if (password.Value == null || CEK.Value == null) throw new UnextractableKeyException();

            // Построить контейнер
            return EncryptContainer(password.Value, CEK.Value, new Byte[0]).Encoded;
        }

        // Раскрыть/расшифровать ключ на пароле/шаблоне
        public IKey DecryptKey(IKey password, Byte[] wrappedCEK)
        {
            // Проверить допустимость ключей
            if (password.Value == null) throw new UnextractableKeyException();

            // Раскрыть/расшифровать ключ 
            PbeContainer container = new PbeContainer(Encodable.Decode(wrappedCEK)); Byte[] data;
            // The associated data is discarded; only the CEK is returned.
            return Key.FromBinary(DecryptContainer(password.Value, container, out data));
        }

        // Идентификатор ключа
        private String keyOID;
        // Алгоритмы
        private IHash hashAlgorithm; private IMac macAlgorithm; private ICipher cipherAlgorithm;
    }
}
