namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы работы с ключевыми носителями
    /// </summary>
    public interface ICryptographicManagerConfig
    {
        /// <summary>
        /// Путь к библиотеке работы с СКЗИ (dll или so)
        /// </summary>
        string CryptoFilePath { get; set; }
        /// <summary>
        /// Максимальное количество лпопыток для подключения СКЗИ
        /// </summary>
        int MaxAttempts { get; set; }
        /// <summary>
        /// Пауза между попытками подключения СКЗИ
        /// </summary>
        int PauseBetweenAttempts { get; set; }
        
    }
}
