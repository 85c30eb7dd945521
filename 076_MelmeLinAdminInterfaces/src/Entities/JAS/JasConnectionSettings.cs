using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using MelmeLin.Common.WCF;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    /// <summary>
    /// Connection settings for the JAS web service and for the optional QR-code validation service.
    /// </summary>
    [DataContract]
    public class JasConnectionSettings
    {
        /// <summary>
        /// Адрес веб-сервиса JAS
        /// </summary>
        [DataMember]
        public string Url { get; set; }

        /// <summary>
        /// Логин пользователя для сервиса JAS
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// Пароль пользователя для сервиса JAS
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Тип безопасности веб-сервиса JAS
        /// </summary>
        [DataMember]
        public SecurityType SecurityType { get; set; }


        /// <summary>
        /// Использовать Веб-сервис для валидации QrCode
        /// </summary>
        [DataMember]
        public bool UseQrCodeWebService { get; set; }

        /// <summary>
        /// Проверять QrCode ответ Веб-сервиса по CRL от УЦ МС
        /// </summary>
        [DataMember]
        public bool ValidateQrCodeWebService { get; set; }
        
        /// <summary>
        /// Адрес Веб-сервиса для валидации QrCode
        /// </summary>
        [DataMember]
        public string QrCodeWebServiceUrl { get; set; }


        /// <summary>
        /// Сравнение объекта настроек с другим объектом настроек
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(JasConnectionSettings other)
        {
            // This method overloads object.Equals rather than overriding it, so the == here and
            // lookups in hashed collections still compare references.
            if (other == null)
            {
                return false;
            }

            // All seven settings take part. A setting added to the class must also be added here
            // and in Clone.
            return Url == other.Url &&
                   UserName == other.UserName &&
                   Password == other.Password &&
                   SecurityType == other.SecurityType &&
                   UseQrCodeWebService == other.UseQrCodeWebService &&
                   QrCodeWebServiceUrl == other.QrCodeWebServiceUrl &&
                   ValidateQrCodeWebService == other.ValidateQrCodeWebService;
        }


        /// <summary>
        /// Создание копии объекта настроек
        /// </summary>
        /// <returns></returns>
        public JasConnectionSettings Clone()
        {
            // Shallow copy. Every field is a string, bool or enum, so nothing mutable is shared.
            return new JasConnectionSettings
            {
                Url = Url,
                SecurityType = SecurityType,
                UserName = UserName,
                Password = Password,
                UseQrCodeWebService = UseQrCodeWebService,
                QrCodeWebServiceUrl = QrCodeWebServiceUrl,
                ValidateQrCodeWebService = ValidateQrCodeWebService
            };
        }
    }
}
