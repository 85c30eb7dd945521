/*
 * Names the owner of a token object: a user or a workstation.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenObjectOwnerType
    {
        // !!! DO NOT CHANGE ORDER !!!

        User = 1,
        Workstation = 2
    }
}
