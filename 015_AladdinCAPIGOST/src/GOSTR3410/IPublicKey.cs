/*
 * Represents a public key by the coordinates QX and QY of its curve point, and is disposable like
 * the private key.
 */
using Aladdin.Math;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
////////////////////////////////////////////////////////////////////////////
// Открытый ключ
////////////////////////////////////////////////////////////////////////////
public interface IPublicKey : 
    CAPI.IPublicKey, System.IDisposable
{
    BigInteger QX { get; } BigInteger QY { get; }
}
}
