using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Аудируемый интерфейс
    /// </summary>
    public interface IAuditableEntity
    {
        /// <summary>
        /// Дата создания
        /// </summary>
        DateTime? CreatedDate
        {
            // All three audit dates are nullable, and null means the event has not happened yet.
            get;
            set;
        }

        /// <summary>
        /// Дата последнего изменения
        /// </summary>
        DateTime? ModifiedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Дата удаления
        /// </summary>
        DateTime? DeletedDate
        {
            // A set DeletedDate records a deletion, and IDbContextBase.OnDeleted receives entities
            // of this type.
            get;
            set;
        }
    }
}
