using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.GOSTR3410;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Генератор ключей ГОСТ Р 34.10-2001 в провайдере
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : Aladdin.CAPI.CSP.KeyPairGenerator
    {
        // конструктор
        public KeyPairGenerator(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}

        // сгенерировать ключевую пару
        protected override KeyHandle Generate(Aladdin.CAPI.CSP.Container container, uint keyType, uint keyFlags)
        {
            // параметры кривой и хэширования
            INamedParameters parameters = (INamedParameters)keyFactory.Parameters;

            // для ключа в контейнере
            if (container != null) 
            {
                // указать параметры ключа (PP 95 для обмена, PP 94 для подписи) и хэширования
                Handle.SetParam(container.Handle, (keyType == AT.KEYEXCHANGE) ? 95u : 94u, parameters.CurveOID, 0);
                Handle.SetParam(container.Handle, 92u, parameters.HashOID, 0);
                
                // сгенерировать ключ в контейнере
                return provider.GenerateKey(container, keyType, keyFlags); 
            }
            // вне контейнера создаются только ключи обмена (NTE_BAD_TYPE)
            if (keyType != AT.KEYEXCHANGE) throw new System.Security.Cryptography.CryptographicException(unchecked((int)0x8009000A));

            // сгенерировать эфемерный ключ (CALG_DH_EL_EPHEM, CRYPT_PREGEN)
            KeyHandle hKey = provider.Handle.Context.GenerateKey(0xAA25u, 0x40u); try
            {
                // указать параметры ключа и хэширования
                Handle.SetParam(hKey, 106u, parameters.CurveOID); Handle.SetParam(hKey, 103u, parameters.HashOID);

                // завершить генерацию (KP_X)
                hKey.SetParam(KP.X, IntPtr.Zero, 0);
            }
            catch { hKey.Destroy(); throw; } return hKey;
        }
    }
}
