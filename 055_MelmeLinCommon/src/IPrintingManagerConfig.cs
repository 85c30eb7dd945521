using System.Collections.Generic;

namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы печати
    /// </summary>
    public interface IPrintingManagerConfig
    {
        /// <summary>
        /// Минимальный индекс закладки для печати
        /// </summary>
        int MinBookmarkIndex { get; }

        /// <summary>
        /// Максимальный индекс закладки для печати
        /// </summary>
        int MaxBookmarkIndex { get; }

        /// <summary>
        /// Коды атрибутов выдачи для шаблонов
        /// </summary>
        List<string> AttributeCodes { get; }

        /// <summary>
        /// Соответствия атрибутов сертификата
        /// </summary>
        Dictionary<string, string> CertificateDnMappings { get; }

        /// <summary>
        /// Сброс кешей
        /// </summary>
        void ResetCache();

        /// <summary>
        /// Установить настройки конфигурации по умолчанию
        /// </summary>
        void SetDefaults();
    }
}
