namespace MelmeLin.Client.UI.Extensibility.Controls
{
    /// <summary>
    /// Аргументы для события с информацией о количестве контролов в контейнере. Используется для
    /// обработки события изменения размера формы.
    /// </summary>
    public class ContentSizeEventArgs : System.EventArgs
    {
        /// <summary>
        /// Общая высота всех "messy" контролов в сумме с интервалами между
        /// ними.
        /// </summary>
        public int TotalHeight;

        /// <summary>
        /// Новое количество "messy" контролов.
        /// </summary>
        public int NewControlsCount;

        /// <summary>
        /// Старое количество "messy" контролов.
        /// </summary>
        public int LastControlsCount;
    }
}
