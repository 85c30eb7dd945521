namespace MelmeLin.Transport
{
    /// <summary>
    /// Режим кэширования.
    /// </summary>
    public enum ClientCacheMode
    {
        /// <summary>
        /// Кэширование отключено.
        /// </summary>
        NoCaching = 0,
        /// <summary>
        /// Кэширование по запросу.
        /// </summary>
        CachingByCommand = 1,
        /// <summary>
        /// Глобальное кэширование.
        /// </summary>
        GlobalCaching = 2
    }
}
