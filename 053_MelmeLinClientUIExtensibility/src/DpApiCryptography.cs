using System;
using SYRERIX.Common;
using System.Security.Cryptography;
using System.Text;

namespace MelmeLin.Client.UI.Extensibility
{
    /// <summary>
    /// Encrypts and decrypts strings with DPAPI in the current user scope, so only the same Windows
    /// user can read the result.
    /// </summary>
    public static class DpApiCryptography
    {
        #region Fields
        // энтропия
        private static readonly byte[] ENTROPY = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };
        #endregion

        #region Methods
        /// <summary>
        /// Шифрование массива байт
        /// </summary>
        /// <param name="data">Массив байт</param>
        /// <returns>Полученный массив байт</returns>
        private static byte[] Encrypt(byte[] data)
        {
            Helpers.CheckNull(data, "data");
            // шифрование массива байт
            return ProtectedData.Protect(data, ENTROPY, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Расшифровка массива байт
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <returns>Полученный массив</returns>
        private static byte[] Decrypt(byte[] encryptedData)
        {
            Helpers.CheckNull(encryptedData, "encryptedData");
            // расшифровка массива байт
            return ProtectedData.Unprotect(encryptedData, ENTROPY, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Шифрование строки
        /// </summary>
        /// <param name="data">Строка</param>
        /// <returns>Зашифрованная строка</returns>
        public static string EncryptString(string data)
        {
            // Null and empty input both become an empty string and are never encrypted.
            if(String.IsNullOrEmpty(data))
            {
                return String.Empty;
            }
            // шифрование строки
            return Convert.ToBase64String(Encrypt(Encoding.Unicode.GetBytes(data)));
        }

        /// <summary>
        /// Расшифровка строки
        /// </summary>
        /// <param name="encryptedData">Зашифрованная строка</param>
        /// <returns></returns>
        public static string DecryptString(string encryptedData)
        {
            // An empty string decrypts to an empty string, which matches what EncryptString
            // produces for empty input.
            if (String.IsNullOrEmpty(encryptedData))
            {
                return String.Empty;
            }
            // расшифровка строки
            return Encoding.Unicode.GetString(Decrypt(Convert.FromBase64String(encryptedData)));
        }
        #endregion 
    }
}
