using System.ComponentModel;

using MelmeLin.Common.Localization;

namespace MelmeLin.Transport
{
    /// <summary>
    /// Маска состояний.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum StateMask
    {
        /// <summary>
        /// неизвестно.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Новая.
        /// </summary>
        New = 1,
        /// <summary>
        /// Принята.
        /// </summary>
        Accepted = 2,
        /// <summary>
        /// Выполняется.
        /// </summary>
        Executing = 4,
        /// <summary>
        /// Выполнена (успешно).
        /// </summary>
        Finished = 8,
        /// <summary>
        /// Ошибка при инициализации.
        /// </summary>
        InitError = 0x20,
        /// <summary>
        /// Ошибка при выполнении.
        /// </summary>
        ExecError = 0x40,
        /// <summary>
        /// Ожидает пользователя.
        /// </summary>
        Pending = 0x80,
        /// <summary>
        /// Выполняется отмена.
        /// </summary>
        RollbackExecuting = 0x100,
        /// <summary>
        /// Выполнена отмена.
        /// </summary>
        RollbackFinished = 0x200
    }
}
