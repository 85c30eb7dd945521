namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Шаблон субъекта (для его формирования на основе отпечатка)
    /// </summary>
    public interface IEnrollTemplate
    {
        /// <summary>
        /// Индекс пальца
        /// </summary>
        EFinger FingerIndex { get; }

        /// <summary>
        /// Сырые данные отпечатка
        /// </summary>
        byte[] OriginalBitmap { get; }

        /// <summary>
        /// Проверяет шаблон с помощью переданного идентификатора
        /// </summary>
        /// <param name="validationIdentifier">идентификатор</param>
        /// <returns>результат валидации</returns>
        bool Validate(IBioIdentifier validationIdentifier);
    }
}
