using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOST28147
{
    ///////////////////////////////////////////////////////////////////////////
    // Шифрование ключей ГОСТ 28147-89 в формате SIMPLEBLOB: 
    // синхропосылка (8), зашифрованный ключ (32), имитовставка (4)
    ///////////////////////////////////////////////////////////////////////////
    internal static class KeyEncryptor
    {
        // размер заголовка SIMPLEBLOB и зашифрованного ключа
        private const int HeaderSize = 16; internal const int WrappedSize = 8 + 32 + 4;

        // установить параметры ключа зашифрования ключа
        private static void SetKekParams(KeyHandle hKek, uint algID, string sboxOID, byte[] ukm)
        {
            Handle.SetParam(hKek, KP.ALGID, algID); Handle.SetParam(hKek, KP.IV, ukm); 
            Handle.SetParam(hKek, 104, sboxOID); 
        }
        // зашифровать ключ
        public static byte[] EncryptKey(uint algID, string sboxOID, byte[] ukm, KeyHandle hKek, KeyHandle hCek)
        {
            // установить параметры ключа зашифрования ключа
            SetKekParams(hKek, algID, sboxOID, ukm); 

            // экспортировать ключ (SIMPLEBLOB)
            byte[] blob = hCek.Export(hKek, 1, 0); 

            // проверить размер
            if (blob.Length < HeaderSize + WrappedSize) throw new InvalidDataException(); 

            // извлечь синхропосылку, зашифрованный ключ и имитовставку
            byte[] wrapped = new byte[WrappedSize]; Array.Copy(blob, HeaderSize, wrapped, 0, WrappedSize); return wrapped; 
        }
        // сформировать SIMPLEBLOB
        public static byte[] EncodeBlob(uint algID, string sboxOID, byte[] wrapped)
        {
            // проверить размер
            if (wrapped.Length != WrappedSize) throw new InvalidDataException(); 

            // закодировать параметры шифрования
            byte[] parameters = new Sequence<ObjectIdentifier>(
                new ObjectIdentifier[] { new ObjectIdentifier(sboxOID) }).Encoded;

            // BLOBHEADER { SIMPLEBLOB, 0x20, 0, CALG_G28147 }, G28147_MAGIC, алгоритм экспорта
            byte[] blob = new byte[HeaderSize + WrappedSize + parameters.Length]; blob[0] = 1; blob[1] = 0x20; 
            BitConverter.GetBytes(26142u).CopyTo(blob, 4); BitConverter.GetBytes(0x374A51FDu).CopyTo(blob, 8); 
            BitConverter.GetBytes(algID).CopyTo(blob, 12); 

            // скопировать зашифрованный ключ и параметры
            wrapped.CopyTo(blob, HeaderSize); parameters.CopyTo(blob, HeaderSize + WrappedSize); return blob; 
        }
        // расшифровать ключ
        public static KeyHandle DecryptKey(ContextHandle hContext, uint algID, string sboxOID, KeyHandle hKek, byte[] wrapped)
        {
            // сформировать SIMPLEBLOB
            byte[] blob = EncodeBlob(algID, sboxOID, wrapped); 

            // установить параметры ключа зашифрования ключа
            byte[] ukm = new byte[8]; Array.Copy(wrapped, 0, ukm, 0, 8); SetKekParams(hKek, algID, sboxOID, ukm); 

            // импортировать ключ
            KeyHandle hCek = hContext.ImportKey(hKek, blob, (uint)blob.Length, 0); 

            // восстановить алгоритм ключа
            try { Handle.SetParam(hCek, KP.ALGID, 26142u); } catch { hCek.Destroy(); throw; } return hCek; 
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Алгоритм шифрования блока ГОСТ 28147-89
    ///////////////////////////////////////////////////////////////////////////
    public class BlockEngine : Aladdin.CAPI.CSP.BlockEngine
    {
        // таблица подстановок
        private string sboxOID; 

        // конструктор
        public BlockEngine(ContextHandle hContext, string sboxOID) : base(hContext) { this.sboxOID = sboxOID; }

        // размер блока и ключа
        public override int BlockSize { get { return 8;  } }
        public override int KeySize   { get { return 32; } }

        // создать ключ
        public override KeyHandle ConstructKey(byte[] key) { return ConstructKey(hContext, key, sboxOID); }

        // создать ключ по значению (импорт под временным ключом CALG_SIMPLE_EXPORT)
        public static KeyHandle ConstructKey(ContextHandle hContext, byte[] key, string sboxOID)
        {
            // проверить размер ключа (NTE_BAD_KEY)
            if (key.Length != 32) throw new System.Security.Cryptography.CryptographicException(unchecked((int)0x80090003)); 

            // сгенерировать временный ключ
            byte[] wrapped = new byte[KeyEncryptor.WrappedSize]; KeyHandle hTemp = hContext.GenerateKey(26142, 0); try
            {
                // установить таблицу подстановок и режим ECB
                Handle.SetParam(hTemp, 104, sboxOID); Handle.SetParam(hTemp, KP.MODE, 2u);

                // вычислить имитовставку ключа при нулевой синхропосылке
                using (HashHandle hHash = hContext.CreateHash(32799, hTemp, 0))
                {
                    Handle.SetParam(hHash, 8, new byte[8], 0); hHash.HashData(key, 0, 32, 0); 

                    Array.Copy(Handle.GetParam(hHash, HP.HASHVAL, 0), 0, wrapped, 40, 4); 
                }
                // зашифровать ключ на временном ключе
                hTemp.Encrypt(key, 0, 32, 1, 0, wrapped, 8); 

                // импортировать ключ
                return KeyEncryptor.DecryptKey(hContext, 26144, sboxOID, hTemp, wrapped); 
            }
            finally { hTemp.Destroy(); }
        }
        // извлечь значение ключа
        public IKey GetKey(KeyHandle hKey)
        {
            // сгенерировать временный ключ
            byte[] value = new byte[32]; KeyHandle hTemp = hContext.GenerateKey(26142, 0); try
            {
                // зашифровать ключ на временном ключе
                byte[] wrapped = KeyEncryptor.EncryptKey(26144, sboxOID, new byte[8], hTemp, hKey); 

                // расшифровать значение ключа в режиме ECB
                Handle.SetParam(hTemp, KP.ALGID, 26142u); Handle.SetParam(hTemp, 104, sboxOID); 
                Handle.SetParam(hTemp, KP.MODE, 2u); hTemp.Decrypt(wrapped, 8, 32, 1, 0, value, 0); 
            }
            finally { hTemp.Destroy(); }

            return Key.FromBinary(value); 
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Блочный шифр ГОСТ 28147-89 с таблицей подстановок и смешиванием ключа
    ///////////////////////////////////////////////////////////////////////////
    public class BlockCipher : Aladdin.CAPI.CSP.BlockCipher
    {
        // таблица подстановок и смешивание ключа
        private string sboxOID; private KeyMeshing keyMeshing;

        // конструктор
        public BlockCipher(ContextHandle hContext, string sboxOID, KeyMeshing keyMeshing, 
            CipherMode mode, PaddingMode padding, byte[] iv)
            : base(new BlockEngine(hContext, sboxOID), mode, padding, iv)
        {
            this.sboxOID = sboxOID; this.keyMeshing = keyMeshing; 
        }
        // создать ключ с параметрами
        public override KeyHandle ConstructKey(byte[] key)
        {
            KeyHandle hKey = base.ConstructKey(key); try
            {
                // установить таблицу подстановок и смешивание ключа
                Handle.SetParam(hKey, 104, sboxOID); 
                Handle.SetParam(hKey, 101, (keyMeshing == KeyMeshing.Pro) ? 1u : 0u); 
            }
            catch { hKey.Destroy(); throw; } return hKey;
        }
    }
}
