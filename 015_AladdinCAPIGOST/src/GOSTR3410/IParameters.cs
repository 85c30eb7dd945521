/*
 * Declares the domain parameters of an elliptic curve over a prime field: modulus P, coefficients
 * A and B, base point (PX, PY) and its order Q. Three extensions add either curve and hash
 * identifiers or the byte arrays SBox and H.
 */
using Aladdin.Math;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
////////////////////////////////////////////////////////////////////////////
// Параметры алгоритма
////////////////////////////////////////////////////////////////////////////
public interface IParameters :  
    CAPI.IParameters
{
    // поле
    BigInteger P { get; }

    // эллиптическая кривая
    BigInteger A { get; } BigInteger B { get; }

    // базовая точка
    BigInteger PX { get; } BigInteger PY { get; }

    // порядок
    BigInteger Q {  get; }
}
public interface INamedParameters : 
    IParameters, CAPI.IParameters
{
    // идентификаторы
    string HashOID      { get; } string CurveOID { get; }
}
public interface ISignParameters : 
    IParameters, CAPI.IParameters
{
    // алгоритм шифрования
    byte[] SBox { get; } byte[] H { get; }
}
/// <summary>
/// Has the same SBox and H members as ISignParameters, so the two differ only by type.
/// </summary>
public interface IKeyxParameters  : 
    IParameters, CAPI.IParameters
{
    // алгоритм шифрования
    byte[] SBox { get; } byte[] H { get; }
}
}
