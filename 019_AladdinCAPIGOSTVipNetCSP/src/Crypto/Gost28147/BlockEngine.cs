/*
 * Implements a GOST 28147-89 block engine over a CSP context, with 8-byte blocks and 32-byte keys,
 * and moves raw keys into and out of provider key handles. Importing generates a temporary key and
 * computes a MAC of the raw key under it. It then encrypts the key under the same temporary key
 * and passes the resulting 44-byte blob to KeyEncryptor.DecryptKey. Exporting has
 * KeyEncryptor.EncryptKey wrap a handle into such a blob and then decrypts its key part with the
 * temporary key. In both paths the temporary key is destroyed in a finally block.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using ERR      = Aladdin.CAPI.GOST.VipNet.CSP.Localization.Message;
using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
//  Симметричный шифр Госта 28147-89 на перестановках из стандарта VipNet
//
//  Версия   5.0
//  Дата     18.01.2019
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
    public class BlockEngine : Aladdin.CAPI.CSP.BlockEngine
    {
        // конструктор
        public BlockEngine(ContextHandle hContext) : base(hContext) {}

        ///////////////////////////////////////////////////////////////////////
        // размер блока (в байтах)
        ///////////////////////////////////////////////////////////////////////
        public override Int32 BlockSize { get { return 8; } }

        ///////////////////////////////////////////////////////////////////////
        // размер ключа (в байтах)
        ///////////////////////////////////////////////////////////////////////
        public override Int32 KeySize { get { return 32; } }

        ///////////////////////////////////////////////////////////////////////
        // вычислить имитовставку ГОСТ 28147-89
        ///////////////////////////////////////////////////////////////////////
        private byte[] ClacImito(ContextHandle hContext,
                    byte[] key, byte[] ukm, KeyHandle hKey)
        {
            // создать хэширование с ключом
            HashHandle hHash = hContext.CreateHash(32799, hKey, 0); try
            {
                // задать синхропосылку
                Handle.SetParam(hHash, 8, ukm, 0);

                // вычислить имитовставку
                hHash.HashData(
                    key, 0, (uint)key.Length, 0
                );
                // получить имитовставку
                return Handle.GetParam(hHash, 2, 0);
            }
            // удалить хэширование
            finally { hHash.Destroy(); }
        }

        ///////////////////////////////////////////////////////////////////////
        // получить данные ключа
        ///////////////////////////////////////////////////////////////////////
        public override KeyHandle ConstructKey(byte[] key)
        {
            // проверить длину ключа
            if (key.Length != 32) throw new CryptographicException(
                unchecked((Int32)0x80090004)
            );
            // задать синхропосылку
            byte[] ukm  = new byte[8]; 
            
            // задать таблицу подстановок
            string keyProjection = "1.2.643.2.2.31.1";

            // выделить память для данных ключа
            byte[] data = new byte[32 + 8 + 4];

            // скопировать синхропосылку в данные ключа
            Array.Copy( ukm, 0, data, 0, 8);

            // сгенерировать временный ключ
            KeyHandle castKey = hContext.GenerateKey(26142, 0);
            // The finally block destroys the temporary key whether DecryptKey succeeds or throws;
            // the handle returned to the caller is the one DecryptKey produces. The blob holds the
            // 8-byte synchro at 0–7, the 32 encrypted key bytes written at offset 8, and the first
            // 4 MAC bytes at 40–43.
            try
            {
                 //вычисляем имитовставку
                 byte[] castData = ClacImito(hContext, key, ukm, castKey);
                 //копируем данные в ключ VipNet
                 Array.Copy(castData, 0, data, 32 + 8, 4);

                 // установить параметры временного ключа
                 Handle.SetParam(castKey, 104, keyProjection, 0);
                 // These parameters are set only after ClacImito has finished with the temporary
                 // key, so they apply to the Encrypt call below and to DecryptKey.
                 Handle.SetParam(castKey, 4, 2u, 0);
                 //Зашифровываем данные на временном ключе
                 castKey.Encrypt(key, 0, 32, 1, 0, data, 8);

                 // вернуть полученный ключ 
                 return KeyEncryptor.DecryptKey(
                         hContext, 26144, keyProjection, castKey, data
                 );
            }
            finally { castKey.Destroy(); }
        }

       
        ///////////////////////////////////////////////////////////////////////
        // извлечь данные ключа
        ///////////////////////////////////////////////////////////////////////
        public IKey GetKey(KeyHandle hKey)
        {
            // зашифровать данные ключа с имитовставкой
            string keyProjection = "1.2.643.2.2.31.1";
            // data is sized for exactly the 32 key bytes that Decrypt writes at offset 0.
            byte[] ukm= new byte[8]; byte[] data = new byte[32];

            // сгенерировать временный ключ
            KeyHandle castKey = hContext.GenerateKey(26142, 0); 
            // The temporary key is destroyed even when the size check below throws.
            try
            {
                // EncryptKey wraps hKey under the temporary key; the code below reads bytes 8 to
                // 39 of the result as the encrypted key, the same layout ConstructKey builds.
                byte[] encrypted = KeyEncryptor.EncryptKey(
                       26144,
                       keyProjection,
                       ukm,
                       castKey,
                       hKey
                );
                // Any length other than 44 (8 + 32 + 4) is rejected before Decrypt reads 32 bytes
                // from offset 8.
                if (encrypted.Length != 32 + 8 + 4)
                    throw new InvalidDataException(ERR.E_ENC_KEY_HAS_UNCORRECT_SIZE);

                // After wrapping, the temporary key gets the same substitution table and parameter
                // 4 value as in ConstructKey, plus parameter 7, before it decrypts.
                Handle.SetParam(castKey, 7, 26142u, 0);
                Handle.SetParam(castKey, 104, keyProjection, 0);
                Handle.SetParam(castKey, 4, 2u, 0);
                castKey.Decrypt(
                         encrypted, 8, 32, 1, 0, data, 0
                );
                // The 32 recovered raw key bytes become the returned key object.
                return Key.FromBinary(data);
            }
            finally {  castKey.Destroy();  }
        }
    }
}
