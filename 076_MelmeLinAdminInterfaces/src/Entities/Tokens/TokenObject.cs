namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    /// <summary>
	///   <p xml:lang="ru">Причина блокирования токена.</p>
	/// </summary>
	public enum TokenLockReason
    {
        /// <summary>
        ///   <p xml:lang="ru">Токен заблокирован принудительно.</p>
        /// </summary>
        Manual = 0,

        /// <summary>
        ///   <p xml:lang="ru">Токен блокируется пользователем.</p>
        /// </summary>
        UserLock,

        /// <summary>
        ///   <p xml:lang="ru">Причина не указана.</p>
        /// </summary>
        None
    }

    /// <summary>
	///   <p xml:lang="ru">Причина отзыва токена.</p>
	/// </summary>
	public enum TokenRevokePurpose
    {
        // !!! DO NOT CHANGE ORDER !!!

        /// <summary>
        ///   <p xml:lang="ru">Отзываются сертификаты.</p>
        /// </summary>
        TokenRevocation = 1,

        /// <summary>
        ///   <p xml:lang="ru">Блокируются сертификаты.</p>
        /// </summary>
        TokenReplacement = 2
    }
}
