namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы обеспечения интеграции с внешними источниками
    /// </summary>
    public interface IClientManagerConfig : ISslConfig
    {
        /// <summary>
        /// Адрес службы обеспечения интеграции
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Лимит вызовов
        /// </summary>
        int MaxConcurrentCalls { get; set; }
        /// <summary>
        /// Лимит сессий
        /// </summary>
        int MaxConcurrentSessions { get; set; }

        /// <summary>
        /// Лимит квитирований (установлений сессий)
        /// </summary>
        int MaxStatefulNegotiations { get; set; }

        /// <summary>
        /// Лимит ожидающих сессий
        /// </summary>
        int MaxPendingSessions { get; set; }

        
    }
}
