using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Состояние мастер-ключа
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum MasterKeyStateMask
    {
        /// <summary>
        /// Неопределен
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Новый
        /// </summary>
        New = 1,

        /// <summary>
        /// Действительный
        /// </summary>
        Active = 2,

        /// <summary>
        /// Недействительный
        /// </summary>
        Inactive = 4,

        /// <summary>
        /// Отозванный
        /// </summary>
        Revoked = 8,

        /// <summary>
        /// Отозванный и недействительный
        /// </summary>
        RevokedInactive = 16
    }
}
