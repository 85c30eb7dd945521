using System.Runtime.Serialization;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.Tokens
{
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AuthFactorType
  {
    [EnumMember] Unknown,
    [EnumMember] Pin,
    /// <summary>
    /// Bio is fixed at 3, so 2 is unused. PinOrBio follows as 4 and PinAndBio as 5.
    /// </summary>
    [EnumMember] Bio = 3,
    [EnumMember] PinOrBio,
    [EnumMember] PinAndBio,
    /// <summary>
    /// Системная аутентификация.
    /// </summary>
    [EnumMember] AuthSystem,
    /// <summary>
    /// Аутентификация смарт-картой.
    /// </summary>
    [EnumMember] AuthSmartCard,
    /// <summary>
    /// Вопрос-ответ.
    /// </summary>
    [EnumMember] Q_A,
    /// <summary>
    /// Сравнение отпечатка на карте (Match-on-Card).
    /// </summary>
    [EnumMember] ComplexMOC,
    /// <summary>
    /// Внутренний ПИН-код апплета.
    /// </summary>
    [EnumMember] InternalPIN,
    /// <summary>
    /// Защищённый внутренний ПИН-код.
    /// </summary>
    [EnumMember] ProtectInt,
    /// <summary>
    /// Выпуск с очисткой токена.
    /// </summary>
    [EnumMember] ClearTokenEnrollment
  }

  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum CRConnectionMode
  {
    Online,
    ByPhone
  }
}
