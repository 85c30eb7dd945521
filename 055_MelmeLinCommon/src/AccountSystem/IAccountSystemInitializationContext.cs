using System.Security.Cryptography.X509Certificates;

namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Интерфейс контекта для запуска плагина учетной системы
    /// </summary>
    public interface IAccountSystemInitializationContext
    {
        /// <summary>
        /// Система учетных записей
        /// </summary>
        IAccountSystemMetadata AccountSystem { get; }

        /// <summary>
        /// Строка подключения
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Расположение хранилища сертификата сервера
        /// </summary>
        StoreLocation CertificateStoreLocation { get; }
    }
}
