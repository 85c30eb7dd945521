using Aladdin.Math;

namespace Aladdin.CAPI.ANSI.DSA
{
  ///////////////////////////////////////////////////////////////////////
  // параметры алгоритма

  public interface IParameters : Aladdin.CAPI.IParameters
  {
    // основные параметры
    BigInteger P { get; }
    /// <summary>
    /// Q divides P - 1 and is the order of G; signature values r and s are reduced modulo Q.
    /// </summary>
    BigInteger Q { get; }
    /// <summary>
    /// G generates the order-Q subgroup modulo P; the public key is Y = G^X mod P.
    /// </summary>
    BigInteger G { get; }
  }

  ///////////////////////////////////////////////////////////////////////
  // открытый ключ алгоритма

  public interface IPublicKey : Aladdin.CAPI.IPublicKey
  {
    // открытый параметр
    BigInteger Y { get; }
  }

  ///////////////////////////////////////////////////////////////////////
  // закрытый ключ алгоритма

  public interface IPrivateKey : Aladdin.CAPI.IPrivateKey
  {
    // секретный параметр
    BigInteger X { get; }
  }
}
