using System;

using Aladdin.Math;
using Aladdin.Math.Fp; 

using Aladdin.ASN1.ISO;
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись хэш-значения
    ///////////////////////////////////////////////////////////////////////////
    public class SignHash : ISignHash
    {
        // конструктор
        [PublicAspect]
        public SignHash() {}

        // EC-DSA подпись (PKCS#11 2.20 раздел 2.3.10, RFC 4490)
        [PublicAspect]
        public byte[] Sign(
            CAPI.IPrivateKey privateKey, IRand rand, 
            AlgorithmIdentifier hashParameters, byte[] hash)
        {
            // The cast throws if the key does not belong to this algorithm.
            IPrivateKey prk = (IPrivateKey)privateKey; 
            
            // получить параметры
            IParameters prm = (IParameters)prk.KeyFactory.Parameters; 
            
            // для хранения подписи (RS)
            byte[] signature; byte[] hashBytes = (byte[])hash.Clone();
            
            // следует подписывать перевернутый массив (?)
            Array.Reverse(hashBytes); 
            
            // конвертация хэш-значения в большое целое
            BigInteger e = new BigInteger(1, hashBytes); 
            
            // коэффициенты эллиптической кривой
            BigInteger p  = prm.P;  BigInteger q  = prm.Q; // порядок поля и кривой
            // Signing and verification must take the same A, B and P from the key parameters, or
            // signatures will not match.
            BigInteger b  = prm.B;  BigInteger a  = prm.A; // эллиптическая кривая
            BigInteger px = prm.PX; BigInteger py = prm.PY; // базовая точка E-кривой

            // параметры эллиптической кривой
            Curve curve = new Curve(p, a, b); Point<BigInteger> point = new Point<BigInteger>(px, py); 

            // закрытый ключ
            BigInteger priv = prk.D; BigInteger r,s;

            // Retries with a fresh random k until both r and s are non-zero, so the loop ends only
            // on an encodable signature.
            for(;;)
            {
                // сгенерировать ключ: в диапазоне от 1 до q-1 включительно - подобрать длину ключа
                BigInteger k = new BigInteger(q.BitLength, rand.Generate);
            
                // единственное условие при котором подписи не будет
                if (k.SignValue == 0) continue;

                // подпись для хэш-значения
                r = curve.Multiply(point, k).X.Mod(q); s = k.Multiply(e).Add(priv.Multiply(r)).Mod(q);

                // условие запрета нулевых подписей
                if (r.SignValue != 0 && s.SignValue != 0) break;
            }
            
            // подпись в формате PKCS#11 RFC 4490
            signature = Primitives.EncodeRFC4490(s, r, (q.BitLength + 7) / 8); return signature; 
        }
    }
}
