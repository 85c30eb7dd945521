using System;

namespace MelmeLin.Common
{
    /// <summary>
    /// Перечисление возможных вариантов иконки всплывающего сообщения
    /// </summary>
    [Flags]
    public enum BaloonMessageLevel
    {
        /// <summary>
        /// Levels are separate bits so they can be combined, and None is the empty set.
        /// </summary>
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,

        All = BaloonMessageLevel.Info | BaloonMessageLevel.Warning | BaloonMessageLevel.Error
    }
}
