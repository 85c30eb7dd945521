namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Форма для верификации по отпечаткам пальцев
    /// </summary>
    public interface IFingerPrintsAuthForm : IDialog
    {
        /// <summary>
        /// Шаблоны, с которыми можно сравнивать в процессе верификации
        /// </summary>
        IMatchTemplate[] MatchTemplates { get; }

        /// <summary>
        /// ПИН пользователя
        /// </summary>
        string Pin { get; }
    }

    /// <summary>
    /// Шаблон для верификации
    /// </summary>
    public interface IMatchTemplate
    {
        /// <summary>
        /// Индекс пальца
        /// </summary>
        EFinger FingerIndex { get; }
    }
}
