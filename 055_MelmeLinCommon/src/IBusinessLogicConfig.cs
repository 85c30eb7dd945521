namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс параметров конфигурации бизнес-логики
    /// </summary>
    public interface IBusinessLogicConfig
    {
        /// <summary>
        /// Включен ли тестовый режим проверки работы системы при помоши виртуального устройства
        /// </summary>
        bool TestDemoMode { get; }

        /// <summary>
        ///  ПИН-код пользователя TestUser
        /// </summary>
        string AutoPIN { get; }

        /// <summary>
        /// SID учетной записи пользователя для которой
        /// разрешено удаленное тестирование
        /// </summary>
        string TestUserSID { get; }

        /// <summary>
        /// Таймаут (в миллисекундах) обновления состояния кэша ключевых носителей
        /// </summary>
        int CryptoStateCheckTimeout { get; set; }

        /// <summary>
        /// Таймаут (в миллисекундах) обновления глобальных параметров кэширования
        /// </summary>
        int GlobalCacheCheckTimeout { get; }
    }
}
