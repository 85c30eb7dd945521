using System.Security.Cryptography.X509Certificates;


namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс параметров конфигурации клиентского сертификата
    /// </summary>
    public interface ICertificateValidatorConfig
    {
        #region Общие параметры

        /// <summary>
        /// Использование ключей
        /// </summary>
        X509KeyUsageFlags KeyUsageFlags { get; set; }
        
        #endregion
        #region Параметры отзыва сертификата

        /// <summary>
        /// Режим проверки сертификата
        /// </summary>
        X509RevocationMode RevocationMode { get; set; }

        /// <summary>
        /// Параметры проверки сертификата
        /// </summary>
        X509RevocationFlag RevocationFlag { get; set; }
        
        #endregion
        #region Параметры отзыва сертификата удостоверяющего центра

        /// <summary>
        /// Режим проверки сертификата удостоверяющего центра
        /// </summary>
        X509RevocationMode CaRevocationMode { get; set; }

        /// <summary>
        /// Параметры проверки сертификата удостоверяющего центра
        /// </summary>
        X509RevocationFlag CaRevocationFlag { get; set; }

        #endregion
        /// <summary>
        /// Включить проверку перед проверкой свойств сертификата
        /// </summary>
        bool Enabled { get; set; }
    }
}
