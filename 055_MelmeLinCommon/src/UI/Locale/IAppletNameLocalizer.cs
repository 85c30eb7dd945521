namespace MelmeLin.Common.UI.Locale
{
    /// <summary>
    /// Локаллизация имени расширения (апплета или плагина сервера).
    /// </summary>
    public interface IAppletNameLocalizer
    {
        /// <summary>
        /// Возвращает локаллизованное имя расширения. Возвращаемое значение зависит от
        /// указанного языка. Параметр "culture" "read-frendly-string"
        /// параметра контекста.
        /// </summary>
        /// <param name="name">Имя расширения, которое требуется локаллизовать.</param>
        /// <returns>Локаллизованное имя расширения.</returns>
        string LocaleName(string name);
    }
}
