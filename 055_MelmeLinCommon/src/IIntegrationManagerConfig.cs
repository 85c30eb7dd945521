namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс конфигурации подсистемы обеспечения интеграции с внешними источниками
    /// </summary>
    public interface IIntegrationManagerConfig : ISslConfig
    {
        /// <summary>
        /// Адрес службы обеспечения интеграции
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Уровень безопасности исполнения регламентных заданий
        /// </summary>
        MaintenancePlanSecurityLevel MaintenancePlanSecurityLevel { get; set; }

        /// <summary>
        /// Требовать права сервера EAP на запись для контейнеров учетных записей (по умолчанию - true)
        /// </summary>
        bool DisableContainerPermissionsWarning { get; set; }

        /// <summary>
        /// Выполнять проверку соединения с JAS
        /// </summary>
        bool CheckJasConnection { get; set; }
    }
}
