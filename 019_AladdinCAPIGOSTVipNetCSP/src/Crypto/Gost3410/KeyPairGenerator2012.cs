/*
 * Overrides the base generator's key creation step and takes one of two paths. With a container,
 * generation goes straight to the provider with the given type and flags. Without one, only
 * AT_KEYEXCHANGE is accepted, and any other type throws NTE_BAD_TYPE. An exportable key of
 * algorithm 0x661E is then created in the provider's own context, and its parameter 108 is set to
 * 0x6621. The key factory parameters are cast to INamedParameters before either path runs, so a
 * factory with any other parameter type fails even when a container is given.
 */
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.GOSTR3410;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410 
{
    ///////////////////////////////////////////////////////////////////////////
    // Провайдер VipNet
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator2012 : Aladdin.CAPI.CSP.KeyPairGenerator
    {
        /////////////////////////////////////////////////////////////////////////
        // Конструктор
        /////////////////////////////////////////////////////////////////////////
        public KeyPairGenerator2012(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}

        /////////////////////////////////////////////////////////////////////////
        // Сгенерировать ключевую пару
        /////////////////////////////////////////////////////////////////////////
        protected override KeyHandle Generate(Aladdin.CAPI.CSP.Container container,	uint keyType, uint keyFlags)
        {
            // получаем параметры кривой
            INamedParameters namedParameters = (INamedParameters)keyFactory.Parameters;

            // при необходимости выполнить генерацию ключа в контексте контейнера
            if (container != null) return provider.GenerateKey(container, keyType, keyFlags); 

            // проверяем соответствие типа генерируемого ключа
            if (keyType != NativeAPI.AT_KEYEXCHANGE)
                throw new CryptographicException(NativeAPI.NTE_BAD_TYPE);

            // получаем провайдер и контекст провайдера
            ProviderHandle providerHandle = provider.Handle; ContextHandle context = providerHandle.Context;

            // генерируем ключ
            KeyHandle result = context.GenerateKey(0x661Eu, NativeAPI.CRYPT_EXPORTABLE);

            // If setting parameter 108 fails, the new key handle is destroyed before the exception
            // is rethrown, so a failed call leaves no key behind.
            try { 
               // устанавливаем алгоритм экспорта ключа
               Handle.SetParam(result, 108u, 0x6621u, 0); } catch { result.Destroy(); throw; } 
            
            // вернуть сгенерированный ключ
            return result;
        }
    }
}
