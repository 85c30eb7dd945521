using System;
using SYRERIX.Common;

// ReSharper disable once CheckNamespace

namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Данные о ключе
    /// </summary>
    public class ClientKey : IDisposable
    {
        /// <summary>
        /// Нативный ключ
        /// </summary>
        private readonly MelmeLin.Cryptography.ClientKey internaKey;

        /// <summary>
        /// Создает <see cref="ClientKey"/> на основе нативного ключа
        /// </summary>
        /// <param name="key">
        /// Нативный ключ
        /// </param>
        internal ClientKey(MelmeLin.Cryptography.ClientKey key)
        {
            // Takes ownership of the native key: Dispose of this wrapper disposes it, so the
            // caller must not dispose the native key separately.
            internaKey = key;
        }


        /// <summary>
        /// Нативный ключ
        /// </summary>
        internal MelmeLin.Cryptography.ClientKey NativeKey
        {
            get
            {
                // Exposes the same native instance, not a copy; disposing this wrapper invalidates
                // it for every holder.
                return internaKey;
            }
        }


        /// <summary>
        /// Экспортирует ключ
        /// </summary>
        /// <returns>
        /// Данные ключа
        /// </returns>
        public byte[] ExportKey()
        {
            return internaKey.ExportKey();
        }


        /// <summary>
        /// Экспортирует ключ с помощью указанного пароля
        /// </summary>
        /// <param name="password">
        /// Пароль для экспорта ключа
        /// </param>
        /// <returns>
        /// Данные ключа
        /// </returns>
        public byte[] ExportKey(string password)
        {
            return internaKey.ExportKey(password);
        }


        /// <summary>
        /// Экспортирует ключ с помощью указанного сертификата
        /// </summary>
        /// <param name="certificate">
        /// Сертификат для экспорта ключа
        /// </param>
        /// <returns>
        /// Данные ключа
        /// </returns>
        public byte[] ExportKey(Certificate certificate)
        {
            // Unwraps the certificate wrapper to its native form; a null certificate fails here
            // with NullReferenceException before reaching the native key.
            return internaKey.ExportKey(certificate.NativeCertificate);
        }


        /// <summary>
        /// Экспортирует другой ключ этого провайдера
        /// </summary>
        /// <param name="clientKey">
        /// Ключ для экспорта
        /// </param>
        /// <returns>
        /// Данные ключа
        /// </returns>

        public byte[] ExportKey(ClientKey clientKey)
        {
            // The other key is passed by its native instance; a null clientKey fails here with
            // NullReferenceException.
            return internaKey.ExportKey(clientKey.NativeKey);
        }


        /// <summary>
        /// Возвращает хэндл ключа на стороне сервера, соответствующего данному ключу
        /// </summary>
        /// <returns>
        /// Хэндл ключа
        /// </returns>
        public ulong GetServerKeyHandle()
        {
            return internaKey.GetServerKeyHandle();
        }


        /// <summary>
        ///  Шифрует блоб
        /// </summary>
        /// <param name="data">
        /// Блоб, подлежащий шифрованию
        /// </param>
        /// <returns>
        /// Зашифрованные данные
        /// </returns>
        public byte[] EncryptBlob(byte[] data)
        {
            return internaKey.EncryptBlob(data);
        }


        /// <summary>
        /// Расшифровывает блоб
        /// </summary>
        /// <param name="encryptedData">
        /// Зашифрованные данные
        /// </param>
        /// <returns>
        /// Исходный блоб
        /// </returns>
        public byte[] DecryptBlob(byte[] encryptedData)
        {
            return internaKey.DecryptBlob(encryptedData);
        }


        #region IDisposable Members

        /// <summary>
        /// Освобождает неуправляемые ресурсы
        /// </summary>
        public void Dispose()
        {
            // Guards against a wrapper built around a null native key; repeated calls forward
            // every call to the native Dispose.
            if (null != internaKey)
                internaKey.Dispose();
        }

        #endregion
    }
}
