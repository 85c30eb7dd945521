namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Типы мастеров
    /// </summary>
    public enum TokenWizardType
    {
        /// <summary>
        /// Регистрация токена
        /// </summary>
        Register,

        /// <summary>
        /// Назначение токена
        /// </summary>
        Assign,

        /// <summary>
        /// Публикация токена
        /// </summary>
        Publish,

        /// <summary>
        /// Отзыв токена
        /// </summary>
        Revoke,

        /// <summary>
        /// Перевыпуск токена
        /// </summary>
        Change,

        /// <summary>
        /// Ответ на запрос
        /// </summary>
        ChallengeResponse,

        /// <summary>
        /// Импорт токена
        /// </summary>
        ImportToken,

        /// <summary>
        /// Импорт считывателя
        /// </summary>
        ImportCardReader,

        /// <summary>
        /// Экспорт токена
        /// </summary>
        ExportToken,

        /// <summary>
        /// Экспорт считывателя
        /// </summary>
        ExportCardReader,

        /// <summary>
        /// Синхронизация дат
        /// </summary>
        Sync,

        /// <summary>
        /// Регистрация и назначение токена
        /// </summary>
        RegisterAndAssign,

        /// <summary>
        /// Добавление нового токена
        /// </summary>
        AddNew,

        // Named by the token sync step (070): restoring the local key.
        RestoreLocalKey,
    }
}
