/*
 * Supplies the provider-bound parts of data verification: the hash identifier, a hash using the
 * key's hash parameter OID, and a VerifyHash on the same provider.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.GOSTR3410;
using Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3411;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    public class VerifyData : Aladdin.CAPI.GOST.GOSTR3410.VerifyData
    {
        public VerifyData(Provider provider)
        {
            m_Provider = provider;
        }

        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            // The same identifier for every key; it matches the only OID VerifyHash.CreateHash
            // accepts.
            return new AlgorithmIdentifier("1.2.643.2.2.9", Null.Instance);
        }

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // Throws InvalidCastException unless the key parameters are named parameters.
            INamedParameters namedParameters = (INamedParameters)keyFactory.Parameters;
            ProviderHandle handle = m_Provider.Handle;

            return new VipNet.CSP.Crypto.Gost3411.Hash(handle.Context, namedParameters.HashOID);
        }

        protected override IVerifyHash CreateVerifyAlgorithm()
        {
            return new VerifyHash(m_Provider);
        }

        protected readonly Provider m_Provider;
    }
}
