#region Using directives

using System;
using System.ComponentModel;
using MelmeLin.Common.Localization;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип сообщения
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Flags]
    public enum AlertType
    {
        /// <summary>
        /// Все сообщения
        /// </summary>
        All = 15,

        /// <summary>
        /// Информационное сообщение
        /// </summary>
        Info = 1,

        /// <summary>
        /// Предупреждение
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 4,

        /// <summary>
        /// Критическая ошибка
        /// </summary>
        Fatal = 8
    }
}
