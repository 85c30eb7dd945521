/*
 * Adapts .NET platform hash and keyed-hash objects to Aladdin.CAPI algorithms. The hash classes
 * pass a platform SHA object and its block size in bytes to ANSI.NET.Hash: 64 for SHA-1 and
 * SHA-256, 128 for SHA-384 and SHA-512. Mac drives a KeyedHashAlgorithm in a fixed order: Init
 * sets the key, Transform feeds whole blocks, and Finish feeds the tail and copies out the code.
 * Each MAC subclass only chooses the platform object and block size.
 */
using System;
using System.Security.Cryptography;

using PostSharp.Aspects;

namespace Aladdin.CAPI.ANSI
{
///////////////////////////////////////////////////////////////////////////
// ANSI.SHA1
///////////////////////////////////////////////////////////////////////////

public class SHA1 : ANSI.NET.Hash
{
public SHA1() : base(System.Security.Cryptography.SHA1.Create(), 64)
{
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.SHA256
///////////////////////////////////////////////////////////////////////////

public class SHA256 : ANSI.NET.Hash
{
public SHA256() : base(System.Security.Cryptography.SHA256.Create(), 64)
{
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.SHA384
///////////////////////////////////////////////////////////////////////////

public class SHA384 : ANSI.NET.Hash
{
public SHA384() : base(System.Security.Cryptography.SHA384.Create(), 128)
{
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.SHA512
///////////////////////////////////////////////////////////////////////////

public class SHA512 : ANSI.NET.Hash
{
public SHA512() : base(System.Security.Cryptography.SHA512.Create(), 128)
{
}
}
}


namespace Aladdin.CAPI.ANSI.NET
{
///////////////////////////////////////////////////////////////////////////
// ANSI.NET.Mac
///////////////////////////////////////////////////////////////////////////

public class Mac : BlockMac, IHashTransform
{
/// <summary>
/// Protected so that subclasses can configure the platform object; CBCMACTDES casts it to set
/// padding.
/// </summary>
protected System.Security.Cryptography.KeyedHashAlgorithm algorithm;

private int blockSize;

public Mac(
    System.Security.Cryptography.KeyedHashAlgorithm algorithm, 
    int blockSize) 
{
    this.algorithm = algorithm; 
    this.blockSize = blockSize; Construct(this);
}

public override int HashSize
{
    // The platform reports the size in bits, so it is divided by 8 to give bytes; for example,
    // HMACSHA1 gives 160 / 8 = 20.
    get { return algorithm.HashSize / 8; }
}

public virtual int BlockSize
{
    get { return blockSize; }
}

public override int KeySize
{
    // An HMAC takes a key of any size (-1, as the HMAC of Aladdin.CAPI); other MACs report the key
    // currently held by the platform object, so the single value in KeySizes follows the last key set.
    get { return (algorithm is System.Security.Cryptography.HMAC) ? -1 : algorithm.Key.Length; }
}

public override int[] KeySizes
{
    get
    {
        return new int[]{ KeySize };
    }
}

/// <summary>
/// Rejects keys whose bytes cannot be read, then calls Initialize to drop any earlier partial
/// computation before the new key is applied.
/// </summary>
public override void Init(IKey key)
{
    if(key.Value == null) throw new UnextractableKeyException();

    base.Init(key);
    algorithm.Initialize();
    algorithm.Key = key.Value;
}

/// <summary>
/// Consumes exactly blockSize bytes from srcOff, so the caller must supply a full block. The input
/// buffer doubles as the output buffer, so no extra array is needed.
/// </summary>
public void Transform(
    byte[] src, int srcOff)
{
    // обрабатываем очередной блок

    algorithm.TransformBlock(src, srcOff, blockSize, src, srcOff);
}

/// <summary>
/// dataLen may be zero when the data ended on a block boundary. buf must have HashSize bytes free
/// at bufOff; MACTripleDES, for example, writes and returns 8 bytes.
/// </summary>
public int Finish(
    byte[] data, int dataOff, int dataLen,
    byte[] buf , int bufOff)
{
    // завершаем вычисление

    algorithm.TransformFinalBlock(data, dataOff, dataLen); 

    // значение кода аутентификации

    byte[] code = algorithm.Hash;

    // скопировать код аутентификации

    Array.Copy(code, 0, buf, bufOff, code.Length);

    // вернуть размер кода

    return code.Length;
}
}
}


namespace Aladdin.CAPI.ANSI
{
///////////////////////////////////////////////////////////////////////////
// ANSI.CBCMACTDES
///////////////////////////////////////////////////////////////////////////

public class CBCMACTDES : ANSI.NET.Mac
{
/// <summary>
/// The block size of 8 matches the DES block. PKCS7 padding makes a partial final block padded
/// rather than zero-filled.
/// </summary>
public CBCMACTDES() : base(new MACTripleDES(), 8)
{ 
    // задать тип заполнения

    ((MACTripleDES)this.algorithm).Padding = System.Security.Cryptography.PaddingMode.PKCS7;
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.HMACMD5
///////////////////////////////////////////////////////////////////////////

public class HMACMD5 : ANSI.NET.Mac
{
/// <summary>
/// The block size of 64 is that of the underlying MD5 compression, as for the RIPEMD-160 and SHA-1
/// variants below.
/// </summary>
public HMACMD5() : base(new System.Security.Cryptography.HMACMD5(), 64)
{
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.HMACRIPEMD160
///////////////////////////////////////////////////////////////////////////

public class HMACRIPEMD160 : ANSI.NET.Mac
{
public HMACRIPEMD160() : 
    base(new System.Security.Cryptography.HMACRIPEMD160(), 64)
{
}
}

///////////////////////////////////////////////////////////////////////////
// ANSI.HMACSHA1
///////////////////////////////////////////////////////////////////////////

public class HMACSHA1 : ANSI.NET.Mac
{
public HMACSHA1() : base(new System.Security.Cryptography.HMACSHA1(), 64)
{
}
}
}
