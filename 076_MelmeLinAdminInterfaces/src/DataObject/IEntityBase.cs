using System.Data.Linq.Mapping;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Интерфейс, объявляющий базовый тип объекта домена ИКСМ.
    /// Добавляет к интерфейсу IAuditableEntity идентификатор объекта
    /// </summary>
    public interface IEntityBase : IAuditableEntity
    {
        /// <summary>
        /// Id
        /// </summary>
        int Id
        {
            // The identifier is read-only here, so callers cannot change an entity's key through
            // this interface.
            get;
        }
    }
}
