using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Состояние считывателя смарт-карт
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CardReaderStateMask
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// Зарегистрированный считыватель: activeness = 0
        /// </summary>
        Registered = 2,

        /// <summary>
        /// Привязанный считыватель смарт-карт: activeness <> 0
        /// </summary>
        Assigned = 3
    }
}
