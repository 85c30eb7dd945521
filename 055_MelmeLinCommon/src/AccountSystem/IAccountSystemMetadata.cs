using System;

namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Системное определение учетной системы
    /// </summary>
    public interface IAccountSystemMetadata
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        Int32 Id { get; set; }
        /// <summary>
        /// Идентификатор типа учетной системы
        /// </summary>
        Guid TypeId { get; set; }
        /// <summary>
        /// Название
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; set; }
    }
}
