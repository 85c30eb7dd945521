/*
 * Adapts a BlockCipher to the IBlockEngine interface by passing every size query and transform
 * request straight to the wrapped cipher. It keeps no state of its own besides that cipher.
 */
using System.Security.Cryptography;

using Aladdin.CAPI;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.NET
{
////////////////////////////////////////////////////////////////////////////
// Реализация блочного алгоритма

internal class BlockEngine : IBlockEngine
{
    /// <summary>
    /// The engine keeps the cipher it is given and does not copy it.
    /// </summary>
    [PublicAspect]
    public BlockEngine(BlockCipher cipher)
    {
        this.cipher = cipher;
    }

    /////////////////////////////////////////////////////////////////////////
    // Доступные размеры блока и ключа
    /////////////////////////////////////////////////////////////////////////

    public int BlockSize
    {
        // Block and key sizes come from the wrapped cipher unchanged.
        get { return cipher.BlockSize; }
    }

    public int KeySize
    {
        get { return cipher.KeySize; }
    }

    /// <summary>
    /// Returns the cipher's array of allowed key sizes as it is.
    /// </summary>
    public int[] KeySizes
    {
        get { return cipher.KeySizes; }
    }

    /////////////////////////////////////////////////////////////////////////
    // Создание алгоритмов зашифрования и расшифрования
    /////////////////////////////////////////////////////////////////////////

    [PublicAspect]
    public IBlockTransform GetEncryption(IKey key)
    {
        // Creating the per-key transform is left entirely to the cipher.
        return cipher.GetBlockEncryption(key);
    }

    [PublicAspect]
    public IBlockTransform GetDecryption(IKey key)
    {
        // Mirrors GetEncryption, using the cipher's decryption transform.
        return cipher.GetBlockDecryption(key);
    }

    /////////////////////////////////////////////////////////////////////////
    // Закрытые данные и методы
    /////////////////////////////////////////////////////////////////////////
    private BlockCipher cipher;
}
}
