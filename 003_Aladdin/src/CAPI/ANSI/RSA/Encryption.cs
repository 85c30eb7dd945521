/*
 * Encrypts data with an RSA public key: the data is padded by the EME-PKCS1 encoding to the
 * modulus byte length, raised to the public exponent modulo n, and written back as an octet string
 * of that same length.
 */
using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.RSA
{
    // ---------------------------------------------------------------------
    // RSA алгоритм шифрования
    // ---------------------------------------------------------------------
    public class Encryption : IAsymmetricEncryption, IAlgorithm
    {
        // Зашифровать данные
        public byte[] Encrypt(CAPI.IPublicKey key, IRand rand, byte[] data)
        {
            // l is the modulus size in whole bytes, rounded up (a 1025-bit modulus gives
            // (1025+7)/8 = 129). The padding and I2OSP both take l.
            int l;
            BigInteger n, e, t2;
            // The padded block is read as a non-negative integer (sign +1), so a leading 1 bit is
            // not taken as a negative number.
            byte[] t1;

            // извлечь параметры
            IPublicKey publicKey = (IPublicKey)key;

            // извлечь параметры
            l = (publicKey.Modulus.BitLength + 7) / 8;

            // извлечь параметры
            n = publicKey.Modulus; e = publicKey.PublicExponent;

            // кодирование EME_PKCS1
            t1 = Tools.EncodeEME_PKCS1(rand, data, l);

            // получить результат
            t2 = new BigInteger(+1, t1).ModPow(e, n);

            // вычислить результат
            return Tools.I2OSP(t2, l);
        }
    }
}
