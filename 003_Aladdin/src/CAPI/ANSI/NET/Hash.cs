/*
 * Adapts a .NET HashAlgorithm to BlockHash. Construct(this) registers this object as its own
 * transform, so BlockHash passes full blocks to Transform and the remaining tail to Finish.
 */
using System;
using System.Security.Cryptography;

////////////////////////////////////////////////////////////////////////////
// Реализация алгоритмов хэширования из пространства System.Security.Cryptography
////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.ANSI.NET
{
///////////////////////////////////////////////////////////////////////////
// Преобразование
///////////////////////////////////////////////////////////////////////////
public class Hash : BlockHash, IHashTransform
{
    // алгоритм и размер блока
    private HashAlgorithm algorithm;
    private int blockSize;

    // конструктор
    public Hash(HashAlgorithm algorithm, int blockSize)
    {
        this.algorithm = algorithm; this.blockSize = blockSize;

        // создать алгоритм
        Construct(this);
    }

    // размер и размер блока
    public override int HashSize { get { return algorithm.HashSize / 8; } }
    public override int BlockSize { get { return blockSize; } }

    // инициализация алгоритма
    public override void Init()
    {
        // Resets both the base state and the .NET algorithm, so the object can hash another
        // message after Finish.
        base.Init(); algorithm.Initialize();
    }

    // преобразование
    public void Transform(byte[] src, int srcOff)
    {
        // Output goes back over the input at the same offset, so src is left unchanged. Only the
        // hash state advances, by exactly blockSize bytes.
        algorithm.TransformBlock(src, srcOff, blockSize, src, srcOff);
    }

    public int Finish(byte[] data, 
        int dataOff, int dataLen, byte[] buf, int bufOff)
    {
        // обработать последние данные
        algorithm.TransformFinalBlock(data, dataOff, dataLen);

        // скопировать значение хэш-функции
        byte[] hash = algorithm.Hash; Array.Copy(hash, 0, buf, bufOff, 
            hash.Length
            );
        // This is the length in bytes, for example 32 for SHA-256, matching HashSize's bit count
        // divided by 8.
        return hash.Length;
    }
}

}
