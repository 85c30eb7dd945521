using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Генератор ключей
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : SoftwareKeyPairGenerator
    {
        // создать генератор
        [PublicAspect]
        public KeyPairGenerator(
            IRand rand, IFactory factory, IKeyFactory keyFactory) : 
            base(rand, factory, keyFactory) {}
    }
}
