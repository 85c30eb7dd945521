namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    /// <summary>
	///   <p xml:lang="ru">Режим генерации администраторского PIN-кода.</p>
	/// </summary>
	public enum AdminPINType
    {
        /// <summary>
        ///   <p xml:lang="ru">Задан константой.</p>
        /// </summary>
        Const = 0,

        /// <summary>
        ///   <p xml:lang="ru">Генерируется случайно для каждого токена.</p>
        /// </summary>
        Random,

        /// <summary>
        ///   <p xml:lang="ru">Токен выводится из состояния заводской поставки не производя замену PIN-кода.</p>
        /// </summary>
        None
    }
}
