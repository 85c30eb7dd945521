/*
 * Holds an RSA private key as the eight values of a PKCS#1 RSAPrivateKey: the modulus, both
 * exponents, the two primes and the three CRT values. The constructor passes the general factory
 * and the key factory to the base class and keeps each number in its own field. Each number is
 * read back through a getter-only property.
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
public class PrivateKey : CAPI.PrivateKey, IPrivateKey
{
    /////////////////////////////////////////////////////////////////////////
    public PrivateKey(IFactory factory, IKeyFactory keyFactory, 
        BigInteger modulus, BigInteger publicExponent, BigInteger privateExponent, 
        BigInteger prime1, BigInteger prime2, 
        BigInteger exponent1, BigInteger exponent2, BigInteger coefficient) : base(factory, keyFactory)
    {
        // Values are stored exactly as given, and nothing here checks that they belong together,
        // for example that the modulus equals prime1 times prime2.
        this.modulus            = modulus;
        this.publicExponent     = publicExponent;
        this.privateExponent    = privateExponent;
        this.prime1             = prime1;
        this.prime2             = prime2;
        this.exponent1          = exponent1;
        this.exponent2          = exponent2;
        this.coefficient        = coefficient;
    }

    /// <summary>
    /// The properties have no setters, and the private fields are assigned only in the constructor,
    /// so a key's numbers cannot be replaced after construction.
    /// </summary>
    public BigInteger Modulus { get { return modulus; } }

    public BigInteger PublicExponent { get { return publicExponent; } }

    public BigInteger PrivateExponent { get { return privateExponent; } }

    public BigInteger Prime1 { get { return prime1; } }

    public BigInteger Prime2 { get { return prime2; } }

    public BigInteger Exponent1 { get { return exponent1; } }

    public BigInteger Exponent2 { get { return exponent2; } }

    public BigInteger Coefficient { get { return coefficient; } }

    // fields
    private BigInteger modulus;
    private BigInteger publicExponent;
    private BigInteger privateExponent;
    private BigInteger prime1, prime2;
    private BigInteger exponent1, exponent2, coefficient;
}
///////////////////////////////////////////////////////////////////////////
} // namespace RSA
