namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Типы секретных данных
    /// </summary>
    public enum SecureDataType
    {
        /// <summary>
        /// Произвольные данные
        /// </summary>
        General = 0,

        /// <summary>
        /// Ключ доступа к аутентифицирующим данным панели управления ресурсом
        /// </summary>
        CipherKey = 1
    }
}
