namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Информация об отпечатке пальца
    /// </summary>
    public interface IFingerInfo
    {
        /// <summary>
        /// Индекс пальца
        /// </summary>
        EFinger FingerIndex { get; }
    }
}
