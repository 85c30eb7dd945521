using MelmeLin.Admin.Interfaces.Entities.EMS;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Результат удаления объекта сертификата на рабочей станции.
    /// </summary>
    public enum DeleteCertificateObjectStatus
    {
        /// <summary>
        /// Объект удален
        /// </summary>
        Deleted,

        /// <summary>
        /// Объект не найден
        /// </summary>
        NotFound,

        /// <summary>
        /// Ошибка удалении объекта сертификата
        /// </summary>
        Error
    }
}
