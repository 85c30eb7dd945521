using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Интерфейс для метаданных токена
    /// </summary>
    public interface ITokenEntity
    {
        /// <summary>
        /// идентификатор токена
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Модель токена
        /// </summary>
        TokenModel TokenModel
        {
            // TokenModel is the navigation property and TokenModelId is its foreign key, so the
            // two should be kept consistent.
            get;
            set;
        }

        /// <summary>
        /// Идентификатор модели токена
        /// </summary>
        int TokenModelId { get; set; }

        /// <summary>
        /// Глобальный идентификатор токена
        /// </summary>
        string GlobalId { get; set; }

        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        int? UserId { get; set; }

        /// <summary>
        /// Дата производства токена
        /// </summary>
        DateTime? ManufactureDate { get; set; }

        /// <summary>
        /// Список апплетов
        /// </summary>
        ICollection<Applet> Applets
        {
            // Holds the applets that belong to this token.
            get;
            set;
        }

        /// <summary>
        /// Идентификатор учетной записи владельца тела
        /// </summary>
        string BodyId { get; set; }

        /// <summary>
        /// Идентификатор учетной записи владельца СКЗИ НСД
        /// </summary>
        string SkziId { get; set; }

        /// <summary>
        /// Идентификатор учетной записи владельца СЗИ НСД
        /// </summary>
        string SziId { get; set; }

        /// <summary>
        /// Состояния токена
        /// </summary>
        TokenStateMask State { get; set; }
    }
}
