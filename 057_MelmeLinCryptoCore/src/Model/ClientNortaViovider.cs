using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Криптопровайдер для использования на клиенте
    /// </summary>
    public class ClientNortaViovider : IDisposable
    {
        /// <summary>
        /// Внутренний провайдер
        /// </summary>
        private readonly MelmeLin.Cryptography.ClientNortaViovider internalProvider;

        /// <summary>
        /// Создает <see cref="ClientNortaViovider"/> на основе нативного провайдера
        /// </summary>
        internal ClientNortaViovider(MelmeLin.Cryptography.ClientNortaViovider provider)
        {
            internalProvider = provider;
        }

        /// <summary>
        /// Нативный криптопровайдер
        /// </summary>
        internal MelmeLin.Cryptography.ClientNortaViovider NativeProvider
        {
            get
            {
                return internalProvider;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Высвобождает все ресурсы, занятые данным классом
        /// </summary>
        public void Dispose()
        {
            if (null != internalProvider)
                internalProvider.Dispose();
        }

        #endregion
    }
}
