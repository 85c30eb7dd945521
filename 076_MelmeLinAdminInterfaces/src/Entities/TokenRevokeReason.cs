using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Причин отзыва токена
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenRevokeReason
    {
        /// <summary>
        /// Компрометация
        /// </summary>
        Compromise = 1,

        /// <summary>
        /// Увольнение
        /// </summary>
        Termination = 2,

        /// <summary>
        /// Потеря
        /// </summary>
        Loss = 3,

        /// <summary>
        /// Пользователь, к которому был закреплен токен, был удален
        /// </summary>
        UserDeleted = 4,

        /// <summary>
        /// Поломка
        /// </summary>
        Breakage = 5,

        /// <summary>
        /// Вывод из эксплуатации
        /// </summary>
        RemovalFromService = 6,
    }
}
