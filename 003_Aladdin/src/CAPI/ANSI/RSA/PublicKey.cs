/*
 * Holds an RSA public key as its modulus and public exponent. Unlike the private key, it passes
 * only the key factory to its base class. Both numbers are set once in the constructor and are
 * read back through getter-only properties.
 */
using System.Security.Cryptography;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Math;

using Aladdin.CAPI;
using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.ANSI.RSA // v5.2
{
///////////////////////////////////////////////////////////////////////////
public class PublicKey : CAPI.PublicKey, IPublicKey
{
    /////////////////////////////////////////////////////////////////////////
    public PublicKey(IKeyFactory keyFactory, 
        BigInteger modulus, BigInteger publicExponent) : base(keyFactory)
    { 
        // Stored without checks, so nothing here compares the exponent against the modulus.
        this.modulus        = modulus; 
        this.publicExponent = publicExponent;
    }

    // public key
    public BigInteger Modulus { get { return modulus; } }

    public BigInteger PublicExponent { get { return publicExponent; } }

    // fields
    private BigInteger modulus;
    private BigInteger publicExponent;
}
///////////////////////////////////////////////////////////////////////////
} // namespace RSA
