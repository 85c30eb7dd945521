/*
 * Holds the public point of an elliptic-curve key as QX and QY. KeyPairGenerator sets it to d
 * times the base point, and VerifyHash reads it back to rebuild that point for checking
 * signatures.
 */
using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Класс программного открытого ключа
    ///////////////////////////////////////////////////////////////////////////
    public class PublicKey : CAPI.PublicKey, IPublicKey, CAPI.IPublicKey
    {
        // параметры
        private BigInteger qx, qy; 

        // конструктор
        
        [PublicAspect]
        public PublicKey(IKeyFactory keyFactory, BigInteger qx, BigInteger qy) : 
            base(keyFactory) { this.qx = qx; this.qy = qy; }

        // параметры ключа

        public BigInteger QX { get { return qx; } }
        public BigInteger QY { get { return qy; } }
    }
}
