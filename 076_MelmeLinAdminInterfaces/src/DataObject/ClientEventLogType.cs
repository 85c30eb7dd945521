/*
 * Client event log categories as a data contract enum, shown with localized names through
 * LocalizedEnumConverter.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [DataContract]
    public enum ClientEventLogType
    {
        /// <summary>
        /// All is 0 and marked EnumMember, so it serializes like the other values.
        /// </summary>
        [EnumMember]
        All = 0,
        /// <summary>
        /// Рабочая станция
        /// </summary>
        [EnumMember]
        Workstation = 1,

        /// <summary>
        /// Пользователь
        /// </summary>
        [EnumMember]
        User = 2
    }
}
