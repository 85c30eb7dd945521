using System;

namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    /// <summary>
    /// Делегат действия на блокировку интерфейса.
    /// </summary>
    public delegate void Action();

    /// <summary>
    /// Описывает состояние интерфейсных элементов при асинхронных операциях.
    /// </summary>
    public enum WaitUIControlMode
    {
        /// <summary>
        /// Долгосрочная операция.
        /// </summary>
        InProgress,
        /// <summary>
        /// Ошибка при выполнении операции.
        /// </summary>
        Error,
    }
}
