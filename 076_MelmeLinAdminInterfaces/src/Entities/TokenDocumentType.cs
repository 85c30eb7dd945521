using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип документа
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenDocumentType
    {
        /// <summary>
        /// Запрос на регистрацию
        /// </summary>
        EnrollTokenRequest = 1,

        /// <summary>
        /// Акт приема-передачи
        /// </summary>
        EnrollTokenAct = 2,

        /// <summary>
        /// Запрос на регистрацию сертификата
        /// </summary>
        CertificateRequest = 3,

        /// <summary>
        /// Протокол регистрации
        /// </summary>
        Certificate = 4
    }
}
