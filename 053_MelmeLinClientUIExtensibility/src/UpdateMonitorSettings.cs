using System;

namespace MelmeLin.Client.UI.Extensibility
{
    /// <summary>
    /// Настройки монитора обновлений
    /// </summary>
    public class UpdateMonitorSettings
    {
        /// <summary>
        /// Пауза между проверками обновлений, в секундах
        /// </summary>
        public Int32 Timeout;
    }
}
