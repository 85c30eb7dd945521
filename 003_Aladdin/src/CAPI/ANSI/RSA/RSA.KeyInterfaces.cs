using Aladdin.Math;

namespace Aladdin.CAPI.ANSI.RSA
{
  ///////////////////////////////////////////////////////////////////////
  // закрытый ключ алгоритма

  public interface IPrivateKey : Aladdin.CAPI.IPrivateKey
  {
    // модуль и мультипликативные обратные
    BigInteger Modulus { get; }
    /// <summary>
    /// Modulus equals Prime1 * Prime2, and PrivateExponent inverts PublicExponent modulo the group
    /// order.
    /// </summary>
    BigInteger PublicExponent { get; }
    BigInteger PrivateExponent { get; }    
    // ускоренное возведение в степень
    BigInteger Prime1 { get; }
    /// <summary>
    /// Exponent1 and Exponent2 are PrivateExponent reduced modulo Prime1 - 1 and Prime2 - 1.
    /// </summary>
    BigInteger Prime2 { get; }
    BigInteger Exponent1 { get; }
    BigInteger Exponent2 { get; }
    /// <summary>
    /// Coefficient is the inverse of Prime2 modulo Prime1, used to recombine the CRT halves.
    /// </summary>
    BigInteger Coefficient { get; }
  }

  ///////////////////////////////////////////////////////////////////////
  // открытый ключ алгоритма

  public interface IPublicKey : Aladdin.CAPI.IPublicKey
  {
    // модуль и мультипликативное обратное
    BigInteger Modulus { get; }
    /// <summary>
    /// Encryption computes m^PublicExponent mod Modulus.
    /// </summary>
    BigInteger PublicExponent { get; }
  }
}
