namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Термы применимости к типу объекта учетной записи
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Localization.LocalizedEnumConverter))]
    public enum ProfileApplicabilityType
    {
        /// <summary>
        /// Применимо для любой учетной записи
        /// </summary>
        All = 0,

        /// <summary>
        /// Применимо для пользователей
        /// </summary>
        User = 1,

        /// <summary>
        /// Применимо для рабочих станций
        /// </summary>
        Workstation = 2,
        /// <summary>
        /// Применимо только локально
        /// </summary>
        LocalOnly = 3
    }
}
