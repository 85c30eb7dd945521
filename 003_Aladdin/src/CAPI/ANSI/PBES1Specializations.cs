/*
 * Three password-based encryption schemes, each fixing a block cipher and its lengths, while the
 * hash, salt and iteration count go to the PBES1 or PBESPKCS12 base class. Every variant builds a
 * CBC cipher with PKCS7 padding from the IV that the base passes to CreateCipher. Each also
 * reports an 8-byte block, which matches the 64-bit blocks of both RC2 and TDES. The PBES1 variant
 * fixes an 8-byte key, while the two PKCS12 variants take the key length from the caller.
 */
using System.Security.Cryptography;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

using PostSharp.Aspects;
using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.ANSI // v5.2
{
///////////////////////////////////////////////////////////////////////////
public class PBERC2CBC : PBES1
{
    /////////////////////////////////////////////////////////////////////////
    public PBERC2CBC(IHash hashAlgorithm, byte[] salt, int iterations) 
        : base(hashAlgorithm, salt, iterations) {}

    /////////////////////////////////////////////////////////////////////////
    protected override ICipher CreateCipher(byte[] iv)  
    {
        // PKCS7 pads with 1 to 8 bytes up to whole 8-byte blocks, so 13 bytes of input become 16,
        // and an exact 16 becomes 24.
        return new RC2(CipherMode.CBC, PaddingMode.PKCS7, iv);
    }

    /////////////////////////////////////////////////////////////////////////
    protected override int KeyLength { get { return 8; } }

    protected override int BlockLength { get { return 8; } }
}
///////////////////////////////////////////////////////////////////////////
public class PBERC2CBCPKCS12 : PBESPKCS12
{
    /////////////////////////////////////////////////////////////////////////
    public PBERC2CBCPKCS12(IHash hashAlgorithm, byte[] salt, int iterations, int keyLength) 
        : base(hashAlgorithm, salt, iterations) 
    {
        // The key length is stored unchecked and KeyLength returns it unchanged, so a caller
        // passing 5 asks for a 5-byte (40-bit) key.
        this.keyLength      = keyLength;
    }

    /////////////////////////////////////////////////////////////////////////
    protected override ICipher CreateCipher(byte[] iv) 
    { 
        return new RC2(CipherMode.CBC, PaddingMode.PKCS7, iv); 
    }

    /////////////////////////////////////////////////////////////////////////
    protected override int KeyLength { get { return keyLength; } }

    protected override int BlockLength { get { return 8; } }

    private int keyLength;
}
///////////////////////////////////////////////////////////////////////////
public class PBETDESCBCPKCS12 : PBESPKCS12
{
    /////////////////////////////////////////////////////////////////////////
    public PBETDESCBCPKCS12(IHash hashAlgorithm, byte[] salt, int iterations, int keyLength) 
        : base(hashAlgorithm, salt, iterations) 
    {
        this.keyLength      = keyLength;
    }

    /////////////////////////////////////////////////////////////////////////
    protected override ICipher CreateCipher(byte[] iv) 
    { 
        // Only the cipher differs from the RC2 variant, and TDES also works on 8-byte blocks, so
        // BlockLength stays 8.
        return new TDES(CipherMode.CBC, PaddingMode.PKCS7, iv); 
    }

    /////////////////////////////////////////////////////////////////////////
    protected override int KeyLength { get { return keyLength; } }

    protected override int BlockLength { get { return 8; } }

    private int keyLength;
}
///////////////////////////////////////////////////////////////////////////
} // namespace ANSI
///////////////////////////////////////////////////////////////////////////
