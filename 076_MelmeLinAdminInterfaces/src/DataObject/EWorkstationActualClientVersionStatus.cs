using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Показывает версию клиента является ли та версии клиента, начиная с которой началась синхронизация.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EWorkstationActualClientVersionStatus
    {
        /// <summary>
        /// Не указана
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Указана
        /// </summary>
        OK = 0x01,

        /// <summary>
        /// Не указана или указана не совпадает с версией клиента,
        /// начиная с которой запускалась синхронизация
        /// </summary>
        NotActual = 0x02
    }
}
