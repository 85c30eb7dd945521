namespace MelmeLin.Common.WCF
{
    /// <summary>
    /// Тип аутентификации, который использует дуплексный рабочая станция.
    /// </summary>
    public enum SecurityType
    {
        /// <summary>
        /// отсутствует.
        /// </summary>
        None,
        /// <summary>
        /// Базовая (по имени/паролю).
        /// </summary>
        Basic,
        /// <summary>
        /// NTML.
        /// </summary>
        NTLM,
        /// <summary>
        /// Windows (SSPI).
        /// </summary>
        Windows,
    }
}
