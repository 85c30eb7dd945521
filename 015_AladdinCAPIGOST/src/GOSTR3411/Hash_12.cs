using System;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

namespace Aladdin.CAPI.GOST.GOSTR3411
{
////////////////////////////////////////////////////////////////////////////
// ГОСТ Р 34.11-2012: алгоритм хэширования (256 или 512 бит)
// Преобразование выполняет BouncyCastle (Gost3411_2012_256Digest/_512Digest)
////////////////////////////////////////////////////////////////////////////
public class Hash_12 : BlockHash, IHash, IHashTransform
{
    // алгоритм хэширования
    private IDigest digest;

    // конструктор (hashSize = 32 или 64 байта)
    public Hash_12(int hashSize)
    {
        // выбрать алгоритм по размеру хэш-значения
        if (hashSize == 32) digest = new Gost3411_2012_256Digest(); 
        else digest = new Gost3411_2012_512Digest(); 
        
        Construct(this);
    }

    // размер блока и размер хэша
    public override int BlockSize { get { return 64; } } 
    public override int HashSize { get { return digest.GetDigestSize(); } }

    // инициализация алгоритма
    public override void Init() { base.Init(); digest.Reset(); }

    // обработать полный блок
    public void Transform(byte[] data, int dataOff)
    {
        digest.BlockUpdate(data, dataOff, BlockSize);
    }

    // обработать последние данные и вернуть хэш-значение
    public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
    {
        digest.BlockUpdate(data, dataOff, dataLen); return digest.DoFinal(buf, bufOff);
    }
}
}
