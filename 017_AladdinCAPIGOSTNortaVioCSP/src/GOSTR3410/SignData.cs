/*
 * Links GOST R 34.10 data signing and signature checking to a CSP provider. Each class fills the
 * same three hooks of its base class: the hash algorithm identifier, a hash object made in the
 * provider's context, and the object that signs or verifies the hash. The provider passed to the
 * constructor is kept and used for both the hash and the sign or verify object. The _12_256
 * subclasses replace all three hooks with fixed 256-bit variants.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.GOST.GOSTR3410;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись данных ГОСТ Р 34.10-2001: хэширование и подпись в провайдере
    ///////////////////////////////////////////////////////////////////////////
    public class SignData : Aladdin.CAPI.GOST.GOSTR3410.SignData
    {
        // провайдер
        protected readonly Aladdin.CAPI.CSP.Provider provider;

        // конструктор
        public SignData(Aladdin.CAPI.CSP.Provider provider) { this.provider = provider; }

        // параметры хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            // The identifier is a fixed constant with ASN.1 NULL parameters, so the key factory
            // argument is ignored here.
            return new AlgorithmIdentifier("1.2.643.2.2.9", Null.Instance);
        }
        // алгоритм хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // The cast throws if the key's parameters do not implement INamedParameters, so only
            // named parameter sets are accepted.
            INamedParameters parameters = (INamedParameters)keyFactory.Parameters; 

            // The hash is created in the provider's context, and its variant is taken from the
            // key's parameter set through HashOID.
            return new GOSTR3411.Hash(provider.Handle.Context, parameters.HashOID);
        }
        // алгоритм подписи
        protected override ISignHash CreateSignAlgorithm() { return new SignHash(provider); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Проверка подписи данных ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class VerifyData : Aladdin.CAPI.GOST.GOSTR3410.VerifyData
    {
        // провайдер
        protected readonly Aladdin.CAPI.CSP.Provider provider;

        // конструктор
        public VerifyData(Aladdin.CAPI.CSP.Provider provider) { this.provider = provider; }

        // параметры хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            return new AlgorithmIdentifier("1.2.643.2.2.9", Null.Instance);
        }
        // алгоритм хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            INamedParameters parameters = (INamedParameters)keyFactory.Parameters; 

            // This must match the signing side, so that both sides hash with the same parameter
            // set.
            return new GOSTR3411.Hash(provider.Handle.Context, parameters.HashOID);
        }
        // алгоритм проверки подписи
        protected override IVerifyHash CreateVerifyAlgorithm() { return new VerifyHash(provider); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись и проверка подписи данных ГОСТ Р 34.10-2012 (256 бит)
    ///////////////////////////////////////////////////////////////////////////
    public class SignData_12_256 : SignData
    {
        /// <summary>
        /// Reuses the provider field of the base class, so the overrides below can reach its
        /// context.
        /// </summary>
        public SignData_12_256(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            return new AlgorithmIdentifier("1.2.643.7.1.1.2.2", Null.Instance);
        }
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // No parameter set is read here, unlike the base class, so keys with any parameters
            // get the same hash.
            return new GOSTR3411.Hash_12_256(provider.Handle.Context);
        }
        protected override ISignHash CreateSignAlgorithm() { return new SignHash_12_256(provider); }
    }
    /// <summary>
    /// Mirrors SignData_12_256, so both sides use the same identifier and hash.
    /// </summary>
    public class VerifyData_12_256 : VerifyData
    {
        public VerifyData_12_256(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            return new AlgorithmIdentifier("1.2.643.7.1.1.2.2", Null.Instance);
        }
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            return new GOSTR3411.Hash_12_256(provider.Handle.Context);
        }
        protected override IVerifyHash CreateVerifyAlgorithm() { return new VerifyHash_12_256(provider); }
    }
}
