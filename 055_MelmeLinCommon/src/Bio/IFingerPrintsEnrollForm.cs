namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Форма для регистрации субъекта, использующего отпечатки пальцев
    /// </summary>
    public interface IFingerPrintsEnrollForm : IDialog
    {
        /// <summary>
        /// Шаблоны, с помощью которых идет формирование субъекта
        /// </summary>
        IEnrollTemplate[] EnrollTemplates { get; set; }

        /// <summary>
        /// Текущий регистрируемый шаблон
        /// </summary>
        IEnrollTemplate CurrentTemplate { get; }
    }
}
