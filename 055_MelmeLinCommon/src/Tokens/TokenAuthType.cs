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
        [DataMember]
        NotDefined = 0,
        /// <summary>
        /// Аутентификация пользователя.
        /// </summary>
        [DataMember]
        User = 1,
        /// <summary>
        /// Аутентификация администратора.
        /// </summary>
        [DataMember]
        Admin = 2,
        /// <summary>
        /// Аутентификация тип аутентификации администратора по PUK.
        /// </summary>
        [DataMember]
        PUK = 3,
        /// <summary>
        /// Аутентификация тип для доступа к пространству Domain. 
        /// </summary>
        [DataMember]
        DSPIN = 4,
        /// <summary>
        /// Контейнер PKCS#12.
        /// </summary>
        [DataMember]
        Pkcs12,
        /// <summary>
        /// Аутентификация Rutoken.
        /// </summary>
        [DataMember]
        Rutoken,
        /// <summary>
        /// Ключ AGL.
        /// </summary>
        [DataMember]
        AglKey,
        /// <summary>
        /// Карта EMV.
        /// </summary>
        [DataMember]
        EmvCard,
        /// <summary>
        /// Биометрия.
        /// </summary>
        [DataMember]
        Biometric
    }
}
