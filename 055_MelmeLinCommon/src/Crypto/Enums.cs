using System.Runtime.Serialization;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.Crypto
{
  /// <summary>
  /// Members cross WCF by name through EnumMember, so renaming one breaks peers that still use the
  /// old name.
  /// </summary>
  [DataContract]
  public enum CryptographyTypes
  {
    [EnumMember]
    RSA,
    [EnumMember]
    GOST,
    [EnumMember]
    Other,
  }

  [DataContract]
  public enum KeySpecs
  {
    [EnumMember] KeyExchange,
    [EnumMember] Signature,
    [EnumMember] Other
  }

  /// <summary>
  /// NotSupported comes first, so it is the value of an unset field.
  /// </summary>
  [DataContract]
  public enum BackupKeyPairTypes
  {
    [EnumMember] NotSupported,
    [EnumMember] SupportedWithNotExportableKeyPair,
    [EnumMember] SupportedWithExportableKeyPair,
    /// <summary>
    /// Ключевую пару можно только импортировать.
    /// </summary>
    [EnumMember] ImportOnly,
    /// <summary>
    /// Экспортируемость задаётся свойством объекта ключа.
    /// </summary>
    [EnumMember] ObjectExportablity,
    /// <summary>
    /// Копия шифруется связанной ключевой парой обмена.
    /// </summary>
    [EnumMember] EcnryptAccociatedKeyPairOfKeyExchange
  }
  
  /// <summary>
  /// Display text for members comes through LocalizedEnumConverter, so a new member needs its own
  /// localized entry.
  /// </summary>
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum RenewTypes
  {
    [EnumMember] WithSameKey,
    [EnumMember] WithNewKey
  }

  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum BasicContraintsSubjectType
  {
    [EnumMember] EndEntity,
    [EnumMember] CA
  }

  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum SelfEnrollTypes
  {
    [EnumMember] Disable,
    [EnumMember] Enable,
    [EnumMember] Auto,
    /// <summary>
    /// Самостоятельный выпуск и запрос.
    /// </summary>
    [EnumMember] AllowSelfEnrollAndRequest
  }

  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum SignType
  {
    [EnumMember] Generic,
    [EnumMember] Local,
    /// <summary>
    /// Без подписи.
    /// </summary>
    [EnumMember] Unsigned
  }

  /// <summary>
  /// Тип генерации ключевой пары на сервере ключей.
  /// </summary>
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum IssueTypes
  {
    /// <summary>
    /// Автоматическая генерация ключа на сервере ключей.
    /// В этом режиме ключевая пара , порождаемая на сервере ключей, 
    /// автоматически выпускается  и записывается на устройство, 
    /// если оно подключено к компьютеру, и инициализировано.
    /// </summary>
    [EnumMember]
    Automatic,
    /// <summary>
    /// Полуавтоматическая генерация ключа на сервере ключей.
    /// В этом режиме ключевая пара , порождаемая на сервере ключей
    /// записывается на контейнер пользовательского приложениия
    /// для выпуска сертификата на сервере УЦ или записи на 
    /// устройства хранения ключей и сертификатов.
    /// </summary>
    [EnumMember]
    SemiAutomatic,
    /// <summary>
    /// Выпуск сертификата.
    /// </summary>
    [EnumMember]
    IssueCertificate
  }

  /// <summary>
  /// DEFAULT is first and is the value of an unset field. The GOST members name the GOST R 34.10
  /// variant and, for 2012, its key length.
  /// </summary>
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AlgTypes
  {
    [EnumMember] DEFAULT,
    [EnumMember] RSA,
    [EnumMember] GOST_3410_2001,
    [EnumMember] GOST_3410_2012_256,
    [EnumMember] GOST_3410_2012_512,
    /// <summary>
    /// ГОСТ Р 34.10-94.
    /// </summary>
    [EnumMember] GOST_94
  }
}
