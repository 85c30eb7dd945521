namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип объекта слежения
    /// </summary>
    public enum TokenEntityType
    {
        /// <summary>
        /// Токен
        /// </summary>
        Token = 0,


        /// <summary>
        /// Считыватель смарт-карт
        /// </summary>
        CardReader = 1
    }
}
