using System;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    /// <summary>
    /// Cущность окна отчета криптографического устройства.
    /// отображает данные в представлении <c>VwGetObjectEvents</c>
    /// </summary>
    public interface ICryptoObjectItem
    {
        /// <summary>
        /// Идентификатор записи.
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// Тип криптографического объекта.
        /// </summary>
        CryptoObjectType CryptoObjectType { get; }
        /// <summary>
        /// Id криптографического объекта.
        /// </summary>
        string DocumentNumber { get; set; }
        /// <summary>
        /// Дата создания документа.
        /// </summary>
        DateTime DocumentCreatedDate { get; set; }
        /// <summary>
        /// Дата действия.
        /// </summary>
        DateTime ActionDate { get; set; }
    }

    /// <summary>
    /// Kept separate so that only report items carrying an executor need to implement it.
    /// </summary>
    public interface IExecutorAccountName
    {
        string ExecutorAccountName { get; set; }
    }
}
