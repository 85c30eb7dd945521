namespace MelmeLin.Common
{
    /// <summary>
    /// Уровень работы плагинов регламентных заданий
    /// </summary>
    public enum MaintenancePlanSecurityLevel
    {
        /// <summary>
        /// Под учетной записью сервера или под локальной системной учетной записью
        /// </summary>
        EAPAccountOrLocalSystem = 0,

        /// <summary>
        /// Под учетной записью сервера
        /// </summary>
        EAPAccount = 1
    }

    /// <summary>
    /// Способ ведения учетных записей
    /// </summary>
    public enum EAccountMode
    {
        /// <summary>
        /// Workstation is 0, so an unset EAccountMode is Workstation, unlike AccountType where User
        /// is 1.
        /// </summary>
        Workstation = 0,

        User = 1,
    }
}
