namespace MelmeLin.Common
{
    /// <summary>
    /// Режим привязки
    /// </summary>
    public enum EBindingMode
    {
        /// <summary>
        /// Windows is 0, so an unset binding mode means Windows.
        /// </summary>
        Windows = 0,

        Basic = 1,

        Token = 2,
    }
}
