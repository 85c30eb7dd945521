using System;

namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы оповещения
    /// </summary>
    public interface INotificationManagerConfig
    {
        /// <summary>
        /// Интервал в рабочем режиме
        /// </summary>
        TimeSpan WorkingDelay { get; }
        /// <summary>
        /// Интервал в режиме бездействия
        /// </summary>
        TimeSpan IdleDelay { get; }
        /// <summary>
        /// Интервал времени до следующей попытки обработки
        /// </summary>
        TimeSpan NextAttemptInternal { get; }
        /// <summary>
        /// Интервал времени живучести очереди в бездействии
        /// </summary>
        TimeSpan LiveInterval { get; }
    }
}
