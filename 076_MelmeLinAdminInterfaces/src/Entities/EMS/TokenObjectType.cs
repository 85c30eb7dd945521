/*
 * Lists token object kinds; UITokenObjectType reuses values 1 and 4 from this list.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenObjectType
    {
        Unknown = 0,
        Certificate = 1,
        KeyPair = 2,
        File = 3,
        UserDefinedObject = 4
    }
}
