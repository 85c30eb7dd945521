using System;

using Aladdin.Math;
using Aladdin.Math.Fp; 

using Aladdin.ASN1.ISO;
using Aladdin.Logging; 

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Проверка подписи
    ///////////////////////////////////////////////////////////////////////////
    public class VerifyHash : IVerifyHash
    {
        // конструктор
        [PublicAspect]
        public VerifyHash() {}

        // PKCS#11 ECDSA (PKCS#11 2.20 раздел 2.3.10)
        [PublicAspect]
        public bool Verify(
            CAPI.IPublicKey publicKey, 
            AlgorithmIdentifier hashParameters, byte[] hash, byte[] signature)
        {
            // получить размер подписи
            if (signature.Length != 64 && signature.Length != 128) return false; 

            // The order of the out arguments decides which half each variable receives.
            BigInteger r, s; 
            
            // раскодирование подписи
            Primitives.DecodeRFC4490(signature, out r, out s); 

            // Curve parameters come from the key's factory, so a key from another factory gives a
            // different curve.
            IPublicKey puk = (IPublicKey)publicKey; 

            // получить параметры
            IParameters prm = (IParameters)puk.KeyFactory.Parameters;
            
            // коэффициенты эллиптической кривой
            BigInteger p  = prm.P;  BigInteger q  = prm.Q; // порядок поля и кривой
            BigInteger a  = prm.A;  BigInteger b  = prm.B; // эллиптическая кривая
            BigInteger px = prm.PX; BigInteger py = prm.PY; // базовая точка E-кривой
            
            // открытый ключ
            BigInteger qx = puk.QX; BigInteger qy = puk.QY; 
            
            // проверка подписи
            if (s.SignValue == 0 || s.CompareTo(q) >= 0) return false; 
            // Both values must lie in the range 1 to q-1. Anything else is rejected before any
            // curve arithmetic.
            if (r.SignValue == 0 || r.CompareTo(q) >= 0) return false; 

            // параметры эллиптической кривой
            Curve curve = new Curve(p, a, b); 
            
            // базовая и открытая точки кривой
            Point<BigInteger> point  = new Point<BigInteger>(px, py); 
            // The public point is used as stored, with no check that it lies on the curve.
            Point<BigInteger> pubkey = new Point<BigInteger>(qx, qy); 

            // следует подписывать перевернутый массив (?)
            byte[] hashBytes = (byte[])hash.Clone(); Array.Reverse(hashBytes); 
            
            // конвертация хэш-значения в большое целое
            BigInteger e = new BigInteger(1, hashBytes);
            
            // The hash is reversed and converted exactly as in signing, so both sides derive the
            // same e.
            BigInteger v = e.ModInverse(q); 
            // Subtracting s from q gives the negation of s modulo q, which lets one combined
            // multiplication do the check.
            BigInteger z1 = r.Multiply(v).Mod(q), z2 = q.Subtract(s).Multiply(v).Mod(q);
            
            // The signature is valid only when the X coordinate of the combined point, reduced mod
            // q, equals s exactly.
            return curve.SumMultiplies(point, z1, pubkey, z2).X.Mod(q).Equals(s);
        }
    }
}
