#region Using directives

using System.ComponentModel;
using MelmeLin.Common.Localization;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип объекта, к которому относится сообщение
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum AlertObjectType
    {
        /// <summary>
        /// All is zero and works only as a filter value; a stored alert names a concrete object
        /// type from 1 to 0x0E.
        /// </summary>
        All = 0,

        /// <summary>
        /// Пользователь
        /// </summary>
        User = 1,

        /// <summary>
        /// Рабочая станция
        /// </summary>
        Workstation = 2,

        /// <summary>
        /// Мастер-ключ
        /// </summary>
        MasterKey = 3,

        /// <summary>
        /// Сертификат (пользователя)
        /// </summary>
        Certificate = 4,

        /// <summary>
        /// Лицензия
        /// </summary>
        License = 5,

        /// <summary>
        /// План обслуживания
        /// </summary>
        MaintenancePlan = 6,

        /// <summary>
        /// Сервер (конфигурации)
        /// </summary>
        Server = 7,

        /// <summary>
        /// Роль
        /// </summary>
        Role = 8,

        /// <summary>
        /// Операция
        /// </summary>
        Operation = 0x9,

        /// <summary>
        /// Группа
        /// </summary>
        Group = 0x0A,

        /// <summary>
        /// Глобальная группа
        /// </summary>
        GlobalGroup = 0x0B,

        /// <summary>
        /// Учетная система
        /// </summary>
        AccountSystem = 0x0C,

        /// <summary>
        /// Токен 
        /// </summary>
        Token = 0x0D,
        /// <summary>
        /// Сертификат оператора
        /// </summary>
        OperatorCertificate = 0x0E,
    }
}
