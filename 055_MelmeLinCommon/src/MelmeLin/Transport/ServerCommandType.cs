using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Transport
{
    /// <summary>
    /// Серверные команды.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ServerCommandType
    {
        /// <summary>
        /// Неизвестная.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Запрос параметров.
        /// </summary>
        [EnumMember]
        RequestConfig = 3,
        /// <summary>
        /// Откатить изменения в регистре / параметрах ПО / профиле.
        /// </summary>
        [EnumMember]
        Rollback = 10
    }
}
