/*
 * Supplies the RSA verification pipeline of HashVerifyData with its parts. The hash algorithm
 * comes from the factory using the identifier given at construction, and the resulting hash is
 * checked by a new VerifyHash.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.CAPI.ANSI;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.RSA
{
    public class VerifyData : HashVerifyData
    {
        [PublicAspect]
        public VerifyData(IFactory factory, AlgorithmIdentifier parameters)
        {
            this.factory = factory; this.parameters = parameters;
        }

        [PublicAspect]
        protected override AlgorithmIdentifier GetHashParameters(
            IKeyFactory keyFactory)
        {
            // The same identifier is returned whatever key factory is passed, so every key is
            // verified with one hash.
            return parameters;
        }

        [PublicAspect]
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // определить идентификатор алгоритма
            AlgorithmIdentifier hashOID = GetHashParameters(keyFactory);
            
            // создать алгоритм хэширования
            IHash hashAlgorithm = (IHash)factory.CreateAlgorithm(hashOID, typeof(IHash));
            // A null result from the factory means this identifier is not supported here.
            if (hashAlgorithm == null) throw new NotSupportedException();

            return hashAlgorithm;
        }

        [PublicAspect]
        protected override IVerifyHash CreateVerifyAlgorithm()
        {
            return new VerifyHash(); 
        }

        IFactory            factory;    // фабрика алгоритмов
        AlgorithmIdentifier parameters; // дополнительные параметры
    }
}
