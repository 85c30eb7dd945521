using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    ///   <p xml:lang="ru">Тип объекта в пользовательском интерфейсе.</p>
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum UITokenObjectType
    {
        // !!! DO NOT CHANGE ORDER !!!

        Certificate = 1,
        /// <summary>
        /// Values match TokenObjectType, so a UI type converts by casting the integer. This is why
        /// the order is fixed.
        /// </summary>
        UserDefinedObject = 4
    }
}
