using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Криптопровайдер для использования на сервере
    /// </summary>
    public class ServerNortaViovider : IDisposable
    {
        /// <summary>
        /// Внутренний провайдер
        /// </summary>
        private readonly MelmeLin.Cryptography.ServerNortaViovider internalProvider;

        /// <summary>
        /// Создает <see cref="ServerNortaViovider"/> на основе нативного провайдера
        /// </summary>
        /// <param name="provider">
        /// Нативный криптопровайдер
        /// </param>
        internal ServerNortaViovider(MelmeLin.Cryptography.ServerNortaViovider provider)
        {
            // Takes ownership of the native provider; Dispose of this wrapper disposes it.
            internalProvider = provider;
        }


        /// <summary>
        /// Нативный криптопровайдер
        /// </summary>
        internal MelmeLin.Cryptography.ServerNortaViovider NativeProvider
        {
            get
            {
                return internalProvider;
            }
        }


        /// <summary>
        /// Возвращает имя криптопровайдера
        /// </summary>
        public string Name
        {
            get
            {
                return internalProvider.Name;
            }
        }


        /// <summary>
        /// Возвращает ключ по указанному хэндлу
        /// </summary>
        /// <param name="keyHandle">
        /// Хэндл ключа
        /// </param>
        /// <returns>
        /// Ключ
        /// </returns>
        public ServerKey GetKey(ulong keyHandle)
        {
            // Each call returns a new ServerKey wrapper that the caller must dispose; keys with
            // the same handle get separate wrappers.
            return new ServerKey(internalProvider.GetKey(keyHandle));
        }


        /// <summary>
        /// Устанавливает текущий сертификат
        /// </summary>
        /// <param name="certBlob">
        /// Сертификат
        /// </param>
        public void SetCurrentCertificate(byte[] certBlob)
        {
            // Sets provider state that later calls on this provider may depend on.
            internalProvider.SetCurrentCertificate(certBlob);
        }


        /// <summary>
        /// Валидирует сертификат
        /// </summary>
        /// <param name="certBlob">
        /// Сертификат, подлежащий валидации
        /// </param>
        public void ValidateCertificate(byte[] certBlob)
        {
            internalProvider.ValidateCertificate(certBlob);
        }


        /// <summary>
        /// Вызывает определенный метод криптопровайдера
        /// </summary>
        /// <param name="methodId">
        /// Идентификатор метода
        /// </param>
        /// <param name="dataIn">
        /// Данные на входе
        /// </param>
        /// <param name="dataOut">
        /// Данные на выходе
        /// </param>
        /// <returns>
        /// Статус выполнения
        /// </returns>
        public int Invoke(int methodId, byte[] dataIn, out byte[] dataOut)
        {
            // Generic native entry point; the method id and data formats are defined by the native
            // provider, and the status code is returned unchanged.
            return internalProvider.Invoke(methodId, dataIn, out dataOut);
        }


        #region IDisposable Members

        /// <summary>
        /// Высвобождает все ресурсы, занятые данным классом
        /// </summary>
        public void Dispose()
        {
            // Disposes only the provider; ServerKey objects obtained from it are disposed
            // separately.
            if (null != internalProvider)
                internalProvider.Dispose();
        }

        #endregion
    }
}
