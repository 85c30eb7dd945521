using System.Runtime.Serialization;

namespace MelmeLin.Common.Tokens
{
    /// <summary>
    /// Тип аутентификации с использованием устройства Рутокен.
    /// </summary>
    [DataContract]
    public enum TokenAuthType
    {
        /// <summary>
        /// Тип не указан, произойдет поиск в истории аутентификаций.
        /// </summary>
        [EnumMember]
        NotDefined = 0,
        /// <summary>
        /// Аутентификация пользователя.
        /// </summary>
        [EnumMember]
        User = 1,
        /// <summary>
        /// Аутентификация администратора.
        /// </summary>
        [EnumMember]
        Admin = 2,
        /// <summary>
        /// Аутентификация тип аутентификации администратора по PUK.
        /// </summary>
        [EnumMember]
        PUK = 3,
        /// <summary>
        /// Аутентификация тип для доступа к пространству Domain. 
        /// </summary>
        [EnumMember]
        DSPIN = 4,
        /// <summary>
        /// Контейнер PKCS#12.
        /// </summary>
        [EnumMember]
        Pkcs12,
        /// <summary>
        /// Аутентификация Rutoken.
        /// </summary>
        [EnumMember]
        Rutoken,
        /// <summary>
        /// Ключ AGL.
        /// </summary>
        [EnumMember]
        AglKey,
        /// <summary>
        /// Карта EMV.
        /// </summary>
        [EnumMember]
        EmvCard,
        /// <summary>
        /// Биометрия.
        /// </summary>
        [EnumMember]
        Biometric
    }
}
