using System;

namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Системное определение защищаемого свойства
    /// </summary>
    public interface IUserAccountPropertyMetadata
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        Int32 Id { get; set; }
        /// <summary>
        /// Идентификатор учетной группы, которой принадлежит свойство
        /// </summary>
        Int32 AccountSystemId { get; set; }
        /// <summary>
        /// Название свойства
        /// </summary>
        string FieldName { get; set; }
        /// <summary>
        /// Отображаемое имя свойства
        /// </summary>
        string VisualName { get; set; }
        /// <summary>
        /// Описание свойства
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Является ключевым
        /// </summary>
        bool PrimaryKey { get; set; }
    }
}
