using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Состояние токена
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenStateMask
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Зарегистрированный токен: activeness = 0
        /// </summary>
        Registered = 2,

        /// <summary>
        /// Привязанный токен: activeness <> 0
        /// </summary>
        Assigned = 3,

        /// <summary>
        /// Используемый: activeness <> 0
        /// </summary>
        InUsage = 4,

        /// <summary>
        /// Заблокированный: activeness <> 0, locked = 1
        /// </summary>
        Locked = 5,

        /// <summary>
        /// Отозванный: revokedDate !is NULL; activeness <> 0, locked = 1
        /// </summary>
        Revoked = 6
    }
}
