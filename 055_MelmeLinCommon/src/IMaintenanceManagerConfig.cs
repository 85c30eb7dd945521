namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации планировщика регламентных заданий
    /// </summary>
    public interface IMaintenanceManagerConfig
    {
        /// <summary>
        /// Интервал обработки (в мсек.)
        /// </summary>
        int HeartbeatInterval { get; }

        /// <summary>
        /// Интервал проверки очереди невыполненных заданий (в мсек.)
        /// </summary>
        int QueueInterval { get; }

        /// <summary>
        /// Включена ли обработка задач
        /// </summary>
        bool Enabled { get;}

        /// <summary>
        /// Устанавливает количество параллельных задач, которые разрешается выполнять модулю планирования
        /// </summary>
        int MaxDegreeOfParallelism { get;}
    }
}
