using System;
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
    public class KeyPairGenerator : Aladdin.CAPI.CSP.KeyPairGenerator
    {
        /////////////////////////////////////////////////////////////////////////
        // Конструктор
        /////////////////////////////////////////////////////////////////////////
        public KeyPairGenerator(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}

        /////////////////////////////////////////////////////////////////////////
        // Сгенерировать ключевую пару
        /////////////////////////////////////////////////////////////////////////
        protected override KeyHandle Generate(Aladdin.CAPI.CSP.Container container,	uint keyType, uint keyFlags)
        {
            // получаем параметры кривой
            INamedParameters namedParameters = (INamedParameters)keyFactory.Parameters;

            // при необходимости выполнить генерацию ключа в контексте контейнера
            if (container != null) {

                // определяем идентификатор параметра для ключей обмена или ЭЦП
                uint paramID = (keyType == NativeAPI.AT_KEYEXCHANGE) ? 95u : 94u;

                // устанавливаем OID параметров ключа
                Handle.SetParam(container.Handle, paramID,  namedParameters.CurveOID, 0);

                // устанавливаем OID параметров алгоритма хэширования
                Handle.SetParam(container.Handle, 92u,  namedParameters.HashOID, 0);
                
                // выполняем генерацию ключа
                return provider.GenerateKey(container, keyType, keyFlags); 
            }

            // проверяем соответствие типа генерируемого ключа
            if (keyType != NativeAPI.AT_KEYEXCHANGE)
                throw new CryptographicException(NativeAPI.NTE_BAD_TYPE);

            // получаем провайдер и контекст провайдера
            ProviderHandle providerHandle = provider.Handle; ContextHandle context = providerHandle.Context;

            // генерируем временный ключ
            KeyHandle result = context.GenerateKey(0xAA25u, 0x40u);

            // The key parameters are set on the freshly generated handle, and then param 14 is set
            // with no data after the two OIDs. On any failure the handle is destroyed before
            // rethrowing, so a partly configured key is never returned. Without a container only
            // AT_KEYEXCHANGE keys reach this point; signature keys were rejected with NTE_BAD_TYPE
            // above.
            try
            {
                // устанавливаем OID параметров ключа
                Handle.SetParam(result, 106u, namedParameters.CurveOID, 0);

                // устанавливаем OID параметров алгоритма хэширования
                Handle.SetParam(result, 103u, namedParameters.HashOID, 0);

                // завершаем генерацию ключа
                result.SetParam(14u,  IntPtr.Zero,  0);
            }
            catch { result.Destroy(); throw; }
            
            // вернуть сгенерированный ключ
            return result;
        }
    }
}
