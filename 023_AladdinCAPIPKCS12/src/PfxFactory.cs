using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;


using Aladdin.Logging;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.PKCS12
{
    // Фабрика объектов.
    [DebugAspect]
    internal static class PfxFactory
    {
        // Получить тип.
        public static Type GetEncryptedType(SafeBag safeBag)
        {
            // Проверить идентификатор.
            if (safeBag.BagId.Value == "1.2.840.113549.1.12.10.1.2") 
                return typeof(EncryptedPrivateKeyInfo);
            
            // Идентификатор неизвестен.
            return null;
        }

        // Зашифровать вложение.
        public static SafeBag Encrypt(SafeBag safeBag, PfxEncryptor encryptor)
        {
            // Проверить шифратор.
            if (encryptor == null) return safeBag;

            // Проверить преобразование.
            if (safeBag.BagId.Value == "1.2.840.113549.1.12.10.1.1")
            {
                // Раскодировать информацию секретного ключа.
                PrivateKeyInfo privateKeyInfo = new PrivateKeyInfo(safeBag.BagValue);

                // Зашифровать информацию секретного ключа.
                byte[] encrypted = encryptor(privateKeyInfo.Encoded);

                // Раскодировать зашифрованную информацию секретного ключа.
                IEncodable encodable = Encodable.Decode(encrypted);
                // The encryptor's output is decoded and rebuilt as EncryptedPrivateKeyInfo. If it
                // is not a valid encoding of that structure, construction fails and the bag is not
                // replaced. Only plain key bags (1.2.840.113549.1.12.10.1.1) are converted into
                // shrouded key bags (…10.1.2), and the attributes are carried over unchanged. Any
                // other bag type, or a null encryptor, returns the same object. Decrypt reverses
                // the mapping and hands back through its out parameter the encryptor the decryptor
                // supplied, so the same protection can be reapplied on the next Encrypt.
                EncryptedPrivateKeyInfo encryptedPrivateKeyInfo
                    = new EncryptedPrivateKeyInfo(encodable);

                // Заменить информацию секретного ключа.
                return new SafeBag("1.2.840.113549.1.12.10.1.2",
                    encryptedPrivateKeyInfo, safeBag.BagAttributes);
            }

            // Исходный объект.
            return safeBag;
        }

        // Расшифровать вложение.
        public static SafeBag Decrypt(SafeBag safeBag, 
            PfxDecryptor decryptor, out PfxEncryptor encryptor)
        {
            // Получить тип.
            Type type = GetEncryptedType(safeBag);

            // Проверить необходимость расшифрования.
            if (type == null) { encryptor = null; return safeBag; }

            // Расшифровать вложение.
            byte[] content = decryptor(safeBag.BagValue.Encoded, type, out encryptor);
            
            // Проверить тип.
            if (safeBag.BagId.Value == "1.2.840.113549.1.12.10.1.2")
            {
                // Раскодировать информацию секретного ключа.
                PrivateKeyInfo privateKeyInfo = new PrivateKeyInfo(Encodable.Decode(content));

                // Заменить информацию секретного ключа.
                return new SafeBag("1.2.840.113549.1.12.10.1.1",
                    privateKeyInfo, safeBag.BagAttributes);
            }
            
            // Неизвестный тип.
            throw new InvalidDataException(); 
        }
    }
}
