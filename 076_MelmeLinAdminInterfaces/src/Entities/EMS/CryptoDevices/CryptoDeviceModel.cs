using System.ComponentModel;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Common.Localization;
using MelmeLin.Admin.Interfaces.Entities.EMS.Events;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    /// Crypto device data model. It also exposes TokenEntities, so devices can be linked to tokens.
    /// </summary>
    [ModelName("Entities.EMS.CryptoDevices.CryptoDeviceModel", typeof(CryptoDeviceDbContext))]
    public interface ICryptoDeviceDbContext : IDbContextBase
    {
        IDbSet<CryptoDevice> CryptoDevices { get; set; }
        IDbSet<CryptoDeviceType> CryptoDeviceTypes { get; set; }

        IDbSet<NormativeDocument> NormativeDocuments { get; set; }
        IDbSet<NormativeDocumentLink> NormativeDocumentLinks { get; set; }
        IDbSet<NormativeDocumentType> NormativeDocumentTypes { get; set; }

        IDbSet<CryptoDeviceKeyInformation> CryptoDeviceKeyInformations { get; set; }
        IDbSet<CryptoDeviceKeyDocument> CryptoDeviceKeyDocuments { get; set; }
        IDbSet<CryptoDeviceLicense> CryptoDeviceLicenses { get; set; }
        IDbSet<TokenEntity> TokenEntities { get; set; }
        IDbSet<CryptoObjectEventLog> CryptoObjectEventLogs { get; set; }
        IDbSet<CryptoDevicePackage> CryptoDevicePackages { get; set; }
    }
    
    /// <summary>
    /// Value 3 is not used. Existing numbers are persisted and must not be reused for other states.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CryptoDeviceState
    {
        /// <summary>
        /// The states run from receipt through use to revocation or destruction.
        /// </summary>
        ReceivedByAdmin = 1, // Устройство получено администратором
        ReceivedByUser = 2, // Устройство получено пользователем

        InUsage = 4, // Устройство используется
        Revoked = 5, // Устройство отозвано
        AccountingDisabled = 6, // Учет устройства отключен
        Destroyed = 7, // Устройство уничтожено
    }

    /// <summary>
    /// Document lifecycle values. They are stored, so keep the numbers stable.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CryptoDeviceKeyDocumentState
    {
        Created = 1, // Создан
        Received = 2, // Получен
        Transfered = 3, // Передан
        AccountingDisabled = 4, // Учет отключен
        Destroyed = 5, // Уничтожен
    }
    
    /// <summary>
    /// Its numbering differs from CryptoDeviceState, where Revoked is 5 and AccountingDisabled is
    /// 6, so never cast between the two enums.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CryptoDeviceKeyInformationState
    {
        Created = 1, //Ключевая информация создана
        Received = 2, //Ключевая информация получена
        InUsage = 3, //Ключевая информация используется
        Revoked = 4, //Ключевая информация отозвана
        Destroyed = 5, //Ключевая информация уничтожена
        AccountingDisabled = 6, //Учет отключен
    }
    
    /// <summary>
    /// Codes are grouped in blocks by object kind: devices 1+, device types 50+, key information
    /// 100+, documents 110+, licenses 200+, packages 300+. Add new codes inside the matching block.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CryptoObjectEventMessageType
    {
        /// <summary>
        /// Zero marks an error, not a real event.
        /// </summary>
        None = 0, // Ошибка

        // Устройства
        CreateCryptoDevice = 1, // Устройство c. номером {0} создано
        /// <summary>
        /// Messages that take {0} and {1} expect two format arguments, usually a serial number and
        /// then a user or device.
        /// </summary>
        AssignCryptoDeviceToUser = 2, // Устройство c. номером {0} передано пользователю {1}
        PublishCryptoDevice = 3, // Устройство c. номером {0} передано администратором
        RevokeCryptoDevice = 4, // Устройство c. номером {0} отозвано
        ReturnCryptoDevice = 5, // Устройство c. номером {0} возвращено
        DestroyCryptoDevice = 6, // Устройство c. номером {0} уничтожено
        DisableCryptoDevice = 7, // Устройство c. номером {0} заблокировано
        EnableCryptoDevice = 8, // Устройство c. номером {0} разблокировано

        // Типы устройств
        CreateCryptoDeviceType = 50, // Тип устройства {0} создан

        // Ключевая информация
        CreateKeyInformation = 100, // Файл ключевой информации c серийным номером {0} создан
        ReceiveKeyInformation = 101, // Файл ключевой информации c серийным номером {0} принят
        PublishKeyInformation = 102, // Файл ключевой информации c серийным номером {0} выдан
        RevokeKeyInformation = 103, // Файл ключевой информации c серийным номером {0} отозван
        DestroyKeyInformation = 104, // Файл ключевой информации c серийным номером {0} уничтожен
        EnableKeyInformation = 105, // Файл ключевой информации c серийным номером {0} разблокирован
        DisableKeyInformation = 106, // Файл ключевой информации c серийным номером {0} заблокирован

        // Заявки
        CreateKeyDocument = 110, // Заявка номер {0} cоздана
        ReceiveKeyDocument = 111, // Заявка номер {0} принята
        TransferKeyDocument = 112, // Заявка номер {0} передана
        EnableKeyDocument = 113, // Заявка номер {0} разблокирована
        DisableKeyDocument = 114, // Заявка номер {0} заблокирована
        DestroyKeyDocument = 115, // Заявка номер {0} уничтожена

        // Лицензии
        CreateCryptoDeviceLicense = 200, // Создание лицензии c серийным номером {0}
        UpdateCryptoDeviceLicense = 201, // Изменение параметров лицензии с серийным номером {0}
        DeleteCryptoDeviceLicense = 202, // Удаление лицензии c серийным номером {0}
        /// <summary>
        /// License linking events need both the license serial and the device.
        /// </summary>
        AttachCryptoDeviceLicense = 203, // Привязка лицензии c серийным номером {0} к устройству {1}  
        DetachCryptoDeviceLicense = 204, // Удаление привязки лицензии c серийным номером {0} к устройству {1}
        ExportCryptoDeviceLicense = 205, // Экспорт лицензии

        // Пакеты обновлений
        CreateCryptoDevicePackage = 300, // Создание пакета обновлений {0}
        UpdateCryptoDevicePackage = 301, // Изменение пакета обновлений {0}
        /// <summary>
        /// This message has no placeholder, so any argument is ignored.
        /// </summary>
        DeleteCryptoDevicePackage = 302, // Удаление пакета обновлений
        CloneCryptoDevicePackage = 303, // Клонирование  пакет обновлений {0}
        ExportCryptoDevicePackage = 304, // Экспорт пакета обновлений {0}
        AttachCryptoDevicePackage = 305, // Привязка пакета обновлений {0} к устройству {1}
        DetachCryptoDevicePackage = 306, // Удаление привязки пакета обновлений {0} к устройству {1}
    }
    
    /// <summary>
    /// This value goes with CryptoObjectEventMessageType to show which kind of object an event log
    /// entry refers to.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CryptoObjectType
    {
        CryptoDevice = 1,
        Package = 2,
        License = 3,
        KeyInformation = 4,
        KeyDocument = 5,
    }
    
    /// <summary>
	///   <p xml:lang="ru">Флаги для обновления устройства</p>
	/// </summary>
    [System.Flags]
    public enum CryptoDeviceUpdateFlag
    {
        /// <summary>
        /// Bit flags. Combine them with bitwise OR to pick which parts of a device update to apply.
        /// </summary>
        None = 0x0,

        InstallUser = 0x01, // Обновить атрибуты на уровне учетной записи
        Workstation = 0x02, // Обновить атрибуты на уровне рабочей станции
        CryptoDeviceLicense = 0x04, // Обновить привязку лицензий
        CryptoDevicePackage = 0x08, // Обновить привязку пакетов обновлений

        /// <summary>
        /// Default is 0x0F, the OR of all four flags (0x01|0x02|0x04|0x08). If a new flag is added,
        /// Default must be widened to include it.
        /// </summary>
        Default = 0x0F, // Обновить всё
    }
}
