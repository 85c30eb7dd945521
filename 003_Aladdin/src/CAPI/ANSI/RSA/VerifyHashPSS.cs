/*
 * Checks an RSA-PSS signature against a hash that has already been computed. It raises the
 * signature to the public exponent modulo n and decodes the result as a PSS encoding, recovering
 * the salt and the embedded hash H. It then hashes eight zero bytes, the given hash and the salt,
 * and compares the result with H. The hash, mask generator, salt length and trailer byte are fixed
 * at construction.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.RSA
{
    public class VerifyHashPSS : IVerifyHash
    {
        [PublicAspect]
        public VerifyHashPSS(IHash hashAlgorithm, IMGF maskAlgorithm, int saltLength, byte trailerField)
        {
            this.hashAlgorithm = hashAlgorithm; this.maskAlgorithm = maskAlgorithm; 
            this.saltLength = saltLength; this.trailerField = trailerField;
        }

        public IHash HashAlgorithm
        {
            get { return hashAlgorithm; }
        }

        [PublicAspect]
        public bool Verify(Aladdin.CAPI.IPublicKey key, AlgorithmIdentifier hashAlgorithm, 
            Byte[] hash, Byte[] signature)
        {
            // The generic key is cast to this namespace's RSA public key, so any other key type
            // throws InvalidCastException.
            IPublicKey publicKey = (IPublicKey)key;

            BigInteger n = publicKey.Modulus;
            BigInteger e = publicKey.PublicExponent;

            // определить длину ключа
            int k = (publicKey.Modulus.BitLength + 7) / 8;

            // длина выходного значения хэш-функции
            int h = HashAlgorithm.HashSize;

            // запомнить длину параметра соли
            int sLen = this.saltLength;

            // раскодировать подпись 
            byte[] EM = Tools.I2OSP(new BigInteger(1, signature).ModPow(e, n), k);

            // раскодировать подпись
            Byte[] salt  = new Byte[sLen];
            Byte[] H     = new Byte[h];

            // emBits is one less than the modulus bit length. For a 2048-bit modulus, k is 256
            // bytes and emBits is 2047.
            if (!Tools.DecodeEMSA_PSS(maskAlgorithm, trailerField, EM, n.BitLength - 1, salt, H)) return false;
            
            // вычислить требуемое хэш-значение h(M)
            byte[][] tmp = new byte[3][]; tmp[0] = new byte[8]; tmp[1] = hash; tmp[2] = salt;
            byte[] hashM = Aladdin.CAPI.Tools.ArrayConcat(tmp);

            // завершить вычисление
            return Aladdin.CAPI.Tools.ArrayEquals(H, Crypto.HashData(HashAlgorithm, hashM, 0, hashM.Length));
        }

        IHash       hashAlgorithm;
        IMGF        maskAlgorithm;
        int         saltLength;
        byte        trailerField;
    }
}
