/*
 * Lists the key algorithm families a token object can carry, shown through the localized enum
 * converter.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenObjectCryptographyTypes
    {
        [EnumMember]
        RSA = 0,

        [EnumMember]
        GOST = 1,

        [EnumMember]
        Other = 2, // Unsupported value

        /// <summary>
        /// None sits at 1000, well apart from the 0 to 2 algorithm values.
        /// </summary>
        [EnumMember]
        None = 1000, // Special value for non-key certificate
    }
}
