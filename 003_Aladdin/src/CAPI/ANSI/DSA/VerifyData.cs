/*
 * Verifies DSA signatures by extending HashVerifyData. The hash algorithm comes from the
 * identifier given at construction and is built through the factory, and VerifyHash checks the
 * signature.
 */
using System;

using Aladdin;
using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.ANSI.DSA
{
///////////////////////////////////////////////////////////////////////////
// DSA Verify
///////////////////////////////////////////////////////////////////////////
public class VerifyData : HashVerifyData
{   
    private IFactory factory;
    private AlgorithmIdentifier parameters;

    // constructor
    public VerifyData(IFactory factory, AlgorithmIdentifier parameters)
    {
        this.factory    = factory;
        this.parameters = parameters;
    }

    /// <summary>
    /// The key factory is ignored, so the same hash identifier is returned whatever key is used.
    /// </summary>
    protected override AlgorithmIdentifier GetHashParameters(
        IKeyFactory keyFactory)
    {
        return parameters;
    }

    protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
    {   
        // вычислить параметры алгоритма
        AlgorithmIdentifier parameters = GetHashParameters(keyFactory);

        // создать алгоритм хэширования
        IHash algorithm = (IHash)factory.CreateAlgorithm(parameters, 
            typeof(IHash)
            );
        // A null result means the factory has no hash for that identifier, so verification stops
        // with NotSupportedException.
        return (algorithm != null) ? algorithm : 
            throw new NotSupportedException();
    }

    protected override IVerifyHash CreateVerifyAlgorithm()
    {
        return new VerifyHash();
    }
}

}
