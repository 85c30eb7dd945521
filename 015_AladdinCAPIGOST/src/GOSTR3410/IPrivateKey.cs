/*
 * Represents a private key by its secret scalar D, which is bounded by the parameter order Q, and
 * is disposable.
 */
using Aladdin.Math;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
////////////////////////////////////////////////////////////////////////////
// Секретный ключ
////////////////////////////////////////////////////////////////////////////
public interface IPrivateKey : 
    CAPI.IPrivateKey, System.IDisposable
{
    BigInteger D { get; } // 1 <= D < Q
}
}
