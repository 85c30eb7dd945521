/*
 * Encrypts byte arrays in blocks with a client key, then packs the result, the exported key and
 * the provider ID into a serialized container. Encrypt cuts the input into chunks of
 * cryptoBufferSize bytes and writes each encrypted chunk as a four-byte length followed by its
 * ciphertext; Decrypt reads the same layout back. EncryptDataByPassword generates a fresh key,
 * runs Encrypt and turns an EncryptedData into UTF-8 text through ToBinary. DecryptDataByPassword
 * parses that text, picks the plugin by the stored provider ID, imports the key with the password
 * and runs Decrypt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common;
using MelmeLin.Common.DataObject;
using MelmeLin.Cryptography.Utils.Localization;
using log4net;

namespace MelmeLin.Cryptography.Utils
{
    // the resources of this assembly, not MelmeLin.Cryptography.Messages
    using Messages = MelmeLin.Cryptography.Utils.Localization.Messages;

    public static class DataUtils
    {
        /// <summary>
        /// Шифрование данных с разбиением на блоки
        /// </summary>
        /// <param name="plainBytes">открытые данные</param>
        /// <param name="clientKey">криптографический ключ для шифрования</param>
        /// <param name="cryptoBufferSize">размер криптографического буфера</param>
        /// <returns>зашиврованные данные</returns>
        public static byte[] Encrypt(byte[] plainBytes, ClientKey clientKey, int cryptoBufferSize)
        {
            using (MemoryStream inputStream = new MemoryStream(plainBytes, false))
            using (BinaryReader binaryReader = new BinaryReader(inputStream))
            using (MemoryStream outputStream = new MemoryStream(plainBytes.Length))
            using (BinaryWriter binaryWriter = new BinaryWriter(outputStream))
            {
                // ReadBytes returns fewer bytes only at the end, so 10 input bytes with a buffer
                // of 4 give blocks of 4, 4 and 2. Empty input, or a buffer of 0, gives an empty
                // result.
                byte[] blockBytes = binaryReader.ReadBytes(cryptoBufferSize);

                while (blockBytes.Length > 0)
                {
                    byte[] blockCipherBytes = clientKey.EncryptBlob(blockBytes);

                    // BinaryWriter writes the Int32 as four little-endian bytes, the prefix
                    // Decrypt reads to size each block.
                    binaryWriter.Write(blockCipherBytes.Length);
                    binaryWriter.Write(blockCipherBytes);

                    blockBytes = binaryReader.ReadBytes(cryptoBufferSize);
                }

                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Дешифрование зашифрованных данных с разбиением на блоки
        /// </summary>
        /// <param name="cipherBytes">зашифованные данные</param>
        /// <param name="clientKey">ключ для дешивровани данных</param>
        /// <returns >расшифрованные данные</returns>
        public static byte[] Decrypt(byte[] cipherBytes, ClientKey clientKey)
        {
            using (MemoryStream inputStream = new MemoryStream(cipherBytes, false))
            using (BinaryReader binaryReader = new BinaryReader(inputStream))
            using (MemoryStream resultStream = new MemoryStream(cipherBytes.Length))
            using (BinaryWriter binaryWriter = new BinaryWriter(resultStream))
            {
                // Counts the bytes still unread. For ciphertext blocks of 8 and 5 bytes the input
                // is 4+8+4+5 = 21; the count drops to 9 after the first block and to 0 after the
                // second, ending the loop. Empty input gives an empty result.
                int cipherBytesLength = cipherBytes.Length;

                while(cipherBytesLength > 0)
                {
                    int blockLength = binaryReader.ReadInt32();
                    cipherBytesLength -= 4;
                    byte[] blockCipherBytes = binaryReader.ReadBytes(blockLength);
                    cipherBytesLength -= blockLength;

                    byte[] blockPlainBytes = clientKey.DecryptBlob(blockCipherBytes);
                    binaryWriter.Write(blockPlainBytes);
                }

                return resultStream.ToArray();
            }
        }

        /// <summary>
        /// Serializes through SerializationHelpers to text and encodes it as UTF-8;
        /// DecryptDataByPassword decodes with the same encoding before deserializing.
        /// </summary>
        public static byte[] ToBinary(this EncryptedData encryptedData)
        {
            var str = SerializationHelpers.Serialize(encryptedData);
            return Encoding.UTF8.GetBytes(str.ToString());
        }

        /// <summary>
        /// Шифрует данные, используя пароль
        /// </summary>
        /// <param name="cryptoSetting">объект, содержащий типы симметричного алгоритма и провайдера</param>
        /// <param name="password">пароль</param>
        /// <param name="cryptoBufferSize">размер буфера данных для прокрутки</param>
        /// <param name="plainBytes">данные</param>
        /// <returns>зашифрованные данные</returns>
        public static byte[] EncryptDataByPassword(Dictionary<Guid, CryptoPlugin> plugins, CryptoSetting cryptoSetting, string password, int cryptoBufferSize, byte[] plainBytes)
        {
            // The provider ID must be a key in plugins, or the indexer throws KeyNotFoundException
            // before any provider exists.
            using (var serverNortaViovider = plugins[cryptoSetting.ProviderId].CreateServerNortaViovider())
            using (var clientNortaViovider = plugins[cryptoSetting.ProviderId].CreateClientNortaViovider())
            {
                clientNortaViovider.OpenSession(serverNortaViovider);
                byte[] result = null;

                using (var rs = clientNortaViovider.GetAlgorithms())
                {
                    // The algorithm is matched by exact name. A missing one throws a plain
                    // Exception built from I_CRYPTO_ALG_NOT_FOUND.
                    var alg = rs.Find(A => A.Name == cryptoSetting.AlgorithmName);
                    if (alg == null)
                        throw new Exception(String.Format(Messages.I_CRYPTO_ALG_NOT_FOUND, cryptoSetting.AlgorithmName));

                    using (var key = alg.GenerateKey())
                    {
                        // Each call generates a new key, exports it with the password and stores
                        // it as KeyBlob next to the data. DecryptDataByPassword later imports it
                        // with the password it is given.
                        result = new EncryptedData()
                            {
                                DataBlob = Encrypt(plainBytes, key, cryptoBufferSize),
                                KeyBlob = key.ExportKey(password),
                                ProviderId = cryptoSetting.ProviderId
                            }.ToBinary();
                    }
                }

                clientNortaViovider.CloseSession();
                return result;
            }
        }

        /// <summary>
        /// Расшифровывает данные, используя пароль
        /// </summary>
        /// <param name="password">пароль</param>
        /// <param name="cipherBytes">зашифрованные данные</param>
        /// <returns>данные</returns>
        public static byte[] DecryptDataByPassword(Dictionary<Guid, CryptoPlugin> plugins, string password, byte[] cipherBytes)
        {
            var encryptedData = SerializationHelpers.Deserialize<EncryptedData>(Encoding.UTF8.GetString(cipherBytes));

            // Unlike encryption, no session is opened here; the key is imported directly from the
            // stored blob with the password.
            if (plugins.ContainsKey(encryptedData.ProviderId))
            {
                using (var clientNortaViovider = plugins[encryptedData.ProviderId].CreateClientNortaViovider())
                using (var key = clientNortaViovider.ImportKey(encryptedData.KeyBlob, password))
                {
                    return DataUtils.Decrypt(encryptedData.DataBlob, key);
                }
            }
            else
                throw new EAPException(String.Format(Messages.I_CRYPTO_PLUGIN_NOT_FOUND, encryptedData.ProviderId), EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR);
        }
    }
}
