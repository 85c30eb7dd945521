using System.ComponentModel;

namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Порог вероятности ошибки первого рода
    /// </summary>
    [TypeConverter(typeof(Localization.LocalizedEnumConverter))]
    public enum FarLevel
    {
        /// <summary>
        /// В 100
        /// </summary>
        Far100 = 21474836,
        /// <summary>
        /// В 1000
        /// </summary>
        Far1000 = 2147483,
        /// <summary>
        /// В 10000
        /// </summary>
        Far10000 = 214748,
        /// <summary>
        /// В 100000
        /// </summary>
        Far100000 = 21474,
        /// <summary>
        /// В 1000000
        /// </summary>
        Far1000000 = 2147,
    }
}
