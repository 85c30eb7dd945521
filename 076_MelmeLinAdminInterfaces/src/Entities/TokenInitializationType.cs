using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Типов операций с токеном
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenInitializationType
    {
        /// <summary>
        /// Не указан 
        /// </summary>
        None = 0,

        /// <summary>
        /// Инициализация
        /// </summary>
        Init = 1,

        /// <summary>
        /// Инициализация с форматированием
        /// </summary>
        Format = 2,

        TokenInitAdminInputOTP = 3,

        // Named by the enroll wizards (056).
        CreateOnly,
        FirstInit,
        Profile,
        EmptyUserPin,
        Common
    }
}
