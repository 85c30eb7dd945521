using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Закрытый ключ
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey : CAPI.PrivateKey, IPrivateKey, CAPI.IPrivateKey
    {
        // параметры
        private BigInteger d;
    
        // конструктор

        [PublicAspect]
        public PrivateKey(IFactory factory, IKeyFactory keyFactory, BigInteger d) : 
            base(factory, keyFactory) { this.d = d; }

        // закрытый параметр
        public BigInteger D { get { return d; } }
    }
}
