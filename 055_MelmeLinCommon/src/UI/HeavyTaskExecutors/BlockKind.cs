namespace MelmeLin.Common.UI.HeavyTaskExecutors
{
    /// <summary>
    /// Состояния при выполнении долгосрочных операций.
    /// </summary>
    public enum BlockKind
    {
        /// <summary>
        /// Ждем запуск операции.
        /// </summary>
        Wait,
        /// <summary>
        /// Слишком долгое ожидание.
        /// </summary>
        WaitTooLong,
        /// <summary>
        /// Нет соединения.
        /// </summary>
        NoConnection,
        /// <summary>
        /// Кэш не отвечает.
        /// </summary>
        CacheNotReady,
        /// <summary>
        /// Кэш не смонтирован.
        /// </summary>
        CacheNotReadyNotMounted
    }
}
