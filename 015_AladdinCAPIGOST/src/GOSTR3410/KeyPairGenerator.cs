/*
 * Generates an elliptic-curve key pair from the curve parameters held by the key factory. A random
 * scalar d with the same bit length as Q is redrawn until it lies in 1..Q-1. It is then multiplied
 * with the base point (PX, PY) on the curve given by P, A and B. The resulting point becomes the
 * public key and d the private key.
 */
using Aladdin.Math;
using Aladdin.Math.Fp;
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

        // сгенерировать ключевую пару
        public override void Generate(KeyUsage keyUsage, 
            out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
        {
            // получить параметры
            IParameters prm = (IParameters)KeyFactory.Parameters; BigInteger d; 

            // сгенерировать закрытый ключ в диапазоне от 1 до q-1
            do { d = new BigInteger(prm.Q.BitLength, Rand.Generate); }
            while (d.SignValue == 0 || d.CompareTo(prm.Q) >= 0); 

            // вычислить открытую точку Q = d * P
            Point<BigInteger> q = new Curve(prm.P, prm.A, prm.B).Multiply(
                new Point<BigInteger>(prm.PX, prm.PY), d
            ); 
            // сформировать ключи
            publicKey  = new PublicKey(KeyFactory, q.X, q.Y);
            // The private key also receives the algorithm factory, which the public key does not
            // get.
            privateKey = new PrivateKey(Factory, KeyFactory, d);
        }
    }
}
