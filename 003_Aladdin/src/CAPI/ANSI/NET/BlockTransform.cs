/*
 * Wraps a .NET ICryptoTransform so that each Transform call processes exactly one block of a fixed
 * size, from an input offset to an output offset.
 */
using System.Security.Cryptography;

using Aladdin.CAPI;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.NET
{
////////////////////////////////////////////////////////////////////////////
// Реализация блочного преобразования

[PublicAspect]
internal class BlockTransform : IBlockTransform
{
    // Конструктор
    public BlockTransform(ICryptoTransform algorithm, int blockSize)
    {
        // The block size is fixed here and used as the input length on every call.
        this.algorithm = algorithm; this.blockSize = blockSize;
    }

    // Преобразовать данные
    public void Transform(byte[] data, int dataOff, byte[] buf, int bufOff)
    {
        // выполнить преобразование
        algorithm.TransformBlock(
            data, dataOff, blockSize, buf, bufOff);
    }

    /////////////////////////////////////////////////////////////////////////
    // Закрытые данные и методы
    /////////////////////////////////////////////////////////////////////////
    private ICryptoTransform algorithm;
    /// <summary>
    /// The caller must have this many bytes available at dataOff and room for the output at bufOff;
    /// the count returned by TransformBlock is ignored.
    /// </summary>
    private int              blockSize;
}

} // Aladdin.CAPI.ANSI.NET
