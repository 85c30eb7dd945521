using System.Drawing;

namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Результат чтения отпечатка
    /// </summary>
    public interface IBioIdentifier
    {
        /// <summary>
        /// Отпечаток в виде изображения
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Отпечаток в виде массива байт
        /// </summary>
        byte[] Bitmap { get; }
    }
}
