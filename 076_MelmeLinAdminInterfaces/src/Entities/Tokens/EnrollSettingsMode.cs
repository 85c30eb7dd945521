namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    /// <summary>
    ///   <p xml:lang="ru">Объем записываемых данных.</p>
    /// </summary>
    public enum EnrollSettingsMode
    {
        /// <summary>
        ///   <p xml:lang="ru">Записывать все данные.</p>
        /// </summary>
        All,

        /// <summary>
        ///   <p xml:lang="ru">Записывать все данные, в том числе расширенные (ГОСТ).</p>
        /// </summary>
        Extended
    }
}
