/*
 * Builds the pieces of a DSA hash-then-sign operation: hash parameters fixed at construction
 * select the digest, the factory creates it, and a new SignHash signs the result.
 */
using System;

using System.Security;
using System.Security.Cryptography;

using Aladdin.CAPI;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ANSI.X957;

namespace Aladdin
{
namespace CAPI
{
namespace ANSI.DSA
{
///////////////////////////////////////////////////////////////////////////
// SignData

public class SignData : HashSignData
{
    // constructor
    public SignData(IFactory factory, AlgorithmIdentifier parameters)
    {
        this.factory = factory; this.parameters = parameters;
    }

    // get the hash parameters
    protected override AlgorithmIdentifier GetHashParameters(
        IKeyFactory keyFactory)
    {
        return parameters;
    }

    // create the hash algorithm
    protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
    {
        // Going through the virtual GetHashParameters lets a subclass override change which hash
        // is built.
        AlgorithmIdentifier parameters = GetHashParameters(keyFactory);
        IHash hash = (IHash)factory.CreateAlgorithm(parameters, typeof(IHash));
        // A null result from the factory is turned into NotSupportedException instead of being
        // returned.
        if (hash == null) throw new NotSupportedException(); return hash;
    }

    // create the sign hash algorithm
    protected override ISignHash CreateSignAlgorithm()
    {
        // Each call gets a new SignHash, which keeps no state of its own.
        return new SignHash();
    }

    // private definitions
    private IFactory factory;
    private AlgorithmIdentifier parameters;
}

} // ANSI.DSA
} // CAPI
} // Aladdin
