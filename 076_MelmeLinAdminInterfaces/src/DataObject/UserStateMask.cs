using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Состояния пользователя в системе ИКСМ:
    /// - Неопределено
    /// - Активный - учетная запись доступна для входа в систему
    /// - Первичный пользователь (activeness <> 0, locked = 1,passOfSelf = 1,lockOfSelf = 1,changePasswordSelf=1,resetPasswordSelf=1, 
    /// self_register =1, Activeness>0, Enabled =1, Locked=0 и специальный флаг)
    /// действительное имя которой соответствует текущему действительному имени зарегистрированного пользователя.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum UserStateMask
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Активного пользователя: activeness <> 0, locked = 0, enabled = 1
        /// </summary>
        Active = 0x0001,

        /// <summary>
        /// Первичный пользователь (activeness <> 0, locked = 1,passOfSelf = 1,lockOfSelf = 1,changePasswordSelf=1,resetPasswordSelf=1, 
        /// self_register =1, Activeness>0, Enabled =1, Locked=0 и специальный флаг), 
        /// действительное имя которого соответствует <br/>текущему действительному имени зарегистрированного пользователя.
        /// </summary>
        Primary = 0x0002,
    }
}
