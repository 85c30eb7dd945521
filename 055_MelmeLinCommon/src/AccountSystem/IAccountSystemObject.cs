using System;

namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Тип учетной записи
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Localization.LocalizedEnumConverter))]
    public enum AccountType
    {
        /// <summary>
        /// Учитывается при парсинге имени усетной записи
        /// </summary>
        User = 1,

        /// <summary>
        /// Учитывается при парсинге имени усетной записи
        /// </summary>
        Workstation = 2,

        /// <summary>
        /// Не поддерживается
        /// </summary>
        Group = 3,

        /// <summary>
        /// Не поддерживается
        /// </summary>
        Containter = 4
    }

    /// <summary>
    /// Системное определение учетной записи
    /// </summary>
    public interface IAccountSystemObject
    {
        /// <summary>
        /// Идентификатор системы учетных записей
        /// </summary>
        Int32 AccountSystemId { get; set; }

        /// <summary>
        /// Уникальный внешний идентификатор
        /// </summary>
        String ExternalId { get; set; }

        /// <summary>
        /// Идентификатор родительского контейнера
        /// </summary>
        String ParentObjectId { get; set; }

        /// <summary>
        /// Имя родительского контейнера
        /// </summary>
        String ParentObjectName { get; set; }
    }
}
