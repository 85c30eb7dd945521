using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.JAS
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AuthenticationMode", Namespace = "http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum AuthenticationMode
    {
        [EnumMember]
        Password = 0x01,

        [EnumMember]
        PinPassword = 0x02,

        [EnumMember]
        DomainPassword = 0x03, // Доменный пароль

        [EnumMember]
        DomainPinPassword = 0x04, // Домен + пин-код
    }
}
