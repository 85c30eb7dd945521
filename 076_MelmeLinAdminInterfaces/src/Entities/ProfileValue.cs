// Written for this build: one typed value of a profile, as Profile, ProfileValueHelper and the
// client's profile monitor read it (kept in Profile.ProfileValues as XML through ProfileHelper).
using System;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [XmlInclude(typeof(CryptoSetting))]
    public class ProfileValue
    {
        public string Code { get; set; }

        public EProfileValueMetadataType ValueType { get; set; }

        public object Value { get; set; }

        public ProfileValue AlwaysWrap()
        {
            return new ProfileValue { Code = Code, ValueType = ValueType, Value = Value };
        }

        /// <summary>
        /// The value a new profile gets for a metadata entry of the given type.
        /// </summary>
        public static object GetDefaultRelValue(EProfileValueMetadataType valueType)
        {
            switch (valueType)
            {
                case EProfileValueMetadataType.Boolean:
                    return false;
                case EProfileValueMetadataType.DateTime:
                    return DateTime.MinValue;
                case EProfileValueMetadataType.Decimal:
                    return 0m;
                case EProfileValueMetadataType.Integer:
                    return 0;
                default:
                    return null;
            }
        }
    }
}
