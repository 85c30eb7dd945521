using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Причина отзыва мастер-ключа
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum MasterKeyRevokeReason
    {
        /// <summary>
        /// Другая причина
        /// </summary>
        Other = 0x64,

        /// <summary>
        /// Увольнение сотрудника
        /// </summary>
        Termination = 1,

        /// <summary>
        /// Компрометация мастер-ключа
        /// </summary>
        Compromise = 2,

        /// <summary>
        /// Увольнение держателя сертификата
        /// </summary>
        CertificateTermination = 3,

        /// <summary>
        /// Потеря идентификатора
        /// </summary>
        CertificateLoss = 4,

        /// <summary>
        /// Смена крипто-провайдеров
        /// </summary>
        ChangeNortaVioviders = 5
    }
}
