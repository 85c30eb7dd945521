/*
 * Supplies the hash and signer parts of a GOST R 34.10 data-signing class that run through one
 * provider. The hash object is opened on the provider's context and uses the hash OID from the key
 * factory's named parameters. The signer is a SignHash bound to the same provider. The hash
 * identifier is fixed.
 */
using Aladdin.CAPI.CSP;
using Aladdin.ASN1.ISO;
using GostVipNetCSP = Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3411.Hash;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    //////////////////////////////////////////////////////////////////
    // Вычисление подписи

    public class SignData : Aladdin.CAPI.GOST.GOSTR3410.SignData
    {
        /////////////////////////////////////////////////////////////
        // Провайдер

        protected readonly Provider m_Provider;

        /////////////////////////////////////////////////////////////
        // Конструктор

        public SignData(Provider provider)
        {
            // The stored provider is shared by CreateHashAlgorithm (through its Handle) and
            // CreateSignAlgorithm; nothing checks it for null here, so a null provider only fails
            // when those methods run.
            m_Provider = provider;
        }

        /////////////////////////////////////////////////////////////
        // Параметры для хэширования

        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            // The key factory is ignored, so every key gets the same OID with ASN.1 NULL
            // parameters; it is the only OID that SignHash.CreateHash accepts.
            return new AlgorithmIdentifier("1.2.643.2.2.9", global::Aladdin.ASN1.Null.Instance);
        }

        /////////////////////////////////////////////////////////////
        // Алгоритм хэширования

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // получить параметры
            var parameters = (GOSTR3410.INamedParameters)keyFactory.Parameters; 

            // дескриптор провайдера
            ProviderHandle hProv = m_Provider.Handle;

            // для хэширования
            return new GostVipNetCSP(hProv.Context, parameters.HashOID);
        }

        /////////////////////////////////////////////////////////////
        // Алгоритм вычисления подписи

        protected override ISignHash CreateSignAlgorithm() 
        {
            // алгоритм вычисления подписи
            return new SignHash(m_Provider);
        }
    }
}
