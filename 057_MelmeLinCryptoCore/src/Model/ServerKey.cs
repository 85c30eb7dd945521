using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Класс для представления ключа, используемого на сервере
    /// </summary>
    /// <remarks>
    /// Дизайн: представляет собой объектную обертку вокруг хэндла, соответствующего ключу в памяти сервера
    /// </remarks>
    public class ServerKey : IDisposable
    {
        /// <summary>
        /// Внутренний ключ
        /// </summary>
        private readonly MelmeLin.Cryptography.ServerKey internalKey;

        /// <summary>
        /// Создает <see cref="ServerKey"/> на основе внутреннего ключа
        /// </summary>
        /// <param name="key">
        /// Внутренний ключ
        /// </param>
        internal ServerKey(MelmeLin.Cryptography.ServerKey key)
        {
            // Takes ownership of the native key; Dispose of this wrapper disposes it.
            internalKey = key;
        }


        /// <summary>
        /// Экспортирует ключ
        /// </summary>
        /// <param name="certBlob">
        /// Сертификат для экспорта ключа
        /// </param>
        /// <returns>
        /// Данные ключа
        /// </returns>
        public byte[] ExportKey(byte[] certBlob)
        {
            // The certificate is passed as a raw blob, unlike ClientKey, which takes a Certificate
            // wrapper.
            return internalKey.ExportKey(certBlob);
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
            return internalKey.ExportKey(password);
        }


        #region IDisposable Members

        /// <summary>
        /// Высвобождает все ресурсы, занятые данным классом
        /// </summary>
        public void Dispose()
        {
            // Repeated calls forward every call to the native Dispose.
            if (null != internalKey)
                internalKey.Dispose();
        }

        #endregion
    }
}
