using System.Runtime.Serialization;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Категории отчета синхронизации
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [DataContract]
    public enum WorkstationSyncReportItemType : int
    {
        /// <summary>
        /// Результат перечисления ресурсных устройств
        /// </summary>
        [EnumMember]
        CryptoDeviceEnumResult = 0,

        /// <summary>
        /// Ошибка при перечислении ресурсных устройств
        /// </summary>
        [EnumMember]
        CryptoDeviceEnumError = 1,

        /// <summary>
        /// Ресурсное устройство зарегистрировано в системе
        /// </summary>
        [EnumMember]
        CryptoDeviceRegistered = 2,

        /// <summary>
        /// Ресурсное устройство привязано к рабочей станции
        /// </summary>
        [EnumMember]
        CryptoDeviceAssigned = 3,

        /// <summary>
        /// Лицензия ресурсного устройства зарегистрирована в системе
        /// </summary>
        [EnumMember]
        CryptoDeviceLicenseRegistered = 4,

        /// <summary>
        /// Лицензия ресурсного устройства привязана к рабочей станции
        /// </summary>
        [EnumMember]
        CryptoDeviceLicenseAssigned = 5,

        /// <summary>
        /// Лицензия ресурсного устройства установлена на рабочей станции
        /// </summary>
        [EnumMember]
        LicenseInstalled = 6,

        /// <summary>
        /// Ошибка при установке лицензии на рабочей станции
        /// </summary>
        [EnumMember]
        LicenseInstallError = 7,

        /// <summary>
        /// Лицензия ресурсного устройства удалена с рабочей станции
        /// </summary>
        [EnumMember]
        LicenseUninstalled = 8,

        /// <summary>
        /// Ошибка при удалении лицензии с рабочей станции
        /// </summary>
        [EnumMember]
        LicenseUninstallError = 9,

        /// <summary>
        /// Ресурсное устройство отключено на рабочей станции
        /// </summary>
        [EnumMember]
        CryptoDeviceMismatch = 10,

        /// <summary>
        /// Лицензия отсутствует, но ресурсное устройство включено на рабочей станции
        /// </summary>
        [EnumMember]
        CryptoDeviceLicenseMismatch = 11,

        /// <summary>
        /// Количество ресурсных устройств
        /// </summary>
        [EnumMember]
        CryptoDeviceNumberAssigned = 12,

        /// <summary>
        /// Лицензия на ресурсное устройство не действительна
        /// </summary>
        [EnumMember]
        CryptoDeviceLicenseNotAssigned = 13,

        /// <summary>
        /// Ошибка при синхронизации
        /// </summary>
        [EnumMember]
        SyncError = 14,

        /// <summary>
        /// Действие не применялось или указанные действия заранее требуемыми не были
        /// </summary>
        [EnumMember]
        NoAction = 15,

        /// <summary>
        /// Результат перечисления сертификатов
        /// </summary>
        [EnumMember]
        CertificateEnumeration = 16,

        /// <summary>
        /// Результат чтения сертификатов из хранилищ клиента рабочей станции
        /// </summary>
        [EnumMember]
        CertificateReading = 17,

        /// <summary>
        /// Сертификат отправлен на регистрацию
        /// </summary>
        [EnumMember]
        CertificateRegistration = 18,

        /// <summary>
        /// Сертификат удален с рабочей станции
        /// </summary>
        [EnumMember]
        CertificateDeletion = 19

    }
}
