#region Using directives

using System;
using MelmeLin.Common.Localization;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип значения параметра или его видоизменения, если этого требует интерфейс доступа
    /// </summary>
    public enum EProfileValueMetadataType
    {
        /// <summary>
        /// Строка
        /// </summary>
        String = 0,

        /// <summary>
        /// Логическое значение 
        /// </summary>
        Boolean = 1,

        /// <summary>
        /// Дата
        /// </summary>
        DateTime = 2,

        /// <summary>
        /// Десятичное число Decimal
        /// </summary>
        Decimal = 3,

        /// <summary>
        /// Целое число
        /// </summary>
        Integer = 4,

        /// <summary>
        /// Настройки криптографических механизмов
        /// </summary>
        CryptoSetting = 10
    }
}
