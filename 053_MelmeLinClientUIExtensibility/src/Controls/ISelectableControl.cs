namespace MelmeLin.Client.UI.Extensibility.Controls
{
    /// <summary>
    /// Интерфейс, показывающий можно ли вернуть результат работы.
    /// </summary>
    interface ISelectableControl
    {
        bool IsContentValid { get; }
    }
}
