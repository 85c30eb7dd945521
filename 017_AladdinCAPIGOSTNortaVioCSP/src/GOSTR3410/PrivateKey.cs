using Aladdin.Math;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Закрытый ключ ГОСТ Р 34.10-2001 в провайдере
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey : Aladdin.CAPI.CSP.PrivateKey, Aladdin.CAPI.GOST.GOSTR3410.IPrivateKey
    {
        // ключ в контейнере
        public PrivateKey(Aladdin.CAPI.CSP.Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType) 
            : base(container, keyFactory, hKeyPair, keyType) {}

        // ключ в контексте провайдера
        public PrivateKey(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
            : base(provider, keyFactory, hKeyPair, keyType) {}

        // значение ключа из провайдера не извлекается (NTE_BAD_KEY)
        public virtual BigInteger D 
        { 
            get { throw new System.Security.Cryptography.CryptographicException(unchecked((int)0x80090003)); } 
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Закрытый ключ ГОСТ Р 34.10-2012 (256 бит) в провайдере
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey_12_256 : PrivateKey
    {
        // ключ в контейнере
        public PrivateKey_12_256(Aladdin.CAPI.CSP.Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType) 
            : base(container, keyFactory, hKeyPair, keyType) {}

        // ключ в контексте провайдера
        public PrivateKey_12_256(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
            : base(provider, keyFactory, hKeyPair, keyType) {}
    }
}
