namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы работы с базой данных
    /// </summary>
    public interface IDatabaseManagerConfig
    {
        /// <summary>
        /// Провайдер используемой базы данных
        /// </summary>
        string DbProvider { get; }
         
        /// <summary>
        /// Строка подключения к базе данных
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Таймаут (в секундах) выполнения команд
        /// </summary>
        int CommandTimeout { get; set; }

        /// <summary>
        /// Таймаут (в секундах) выполнения транзакций
        /// </summary>
        int TransactionTimeout { get; set; }

        /// <summary>
        /// Уровень изоляции для транзакций работы с базой данных
        /// </summary>
        System.Transactions.IsolationLevel TransactionIsolationLevel { get; set; }

        /// <summary>
        /// Отключить блокировки при чтении глобального статуса системы
        /// </summary>
        bool NoLockGlobalStatus { get; }
    }
}
