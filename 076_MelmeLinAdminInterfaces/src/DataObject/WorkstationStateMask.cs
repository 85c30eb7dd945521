using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    ///  Определяет состояние рабочей станции
    ///  - состояние неопределено          
    ///  - рабочая станция новая;
    ///  - рабочая станция активна.
    /// </summary>    
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum WorkstationStateMask
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Новая рабочая машина: activeness = 0
        /// </summary>
        New = 1,

        /// <summary>
        /// Активная рабочая машина: activeness <> 0, не заблокирована, включена
        /// </summary>
        Active = 2
    }
}
