/*
 * Generates RSA key pairs in software. A pair of primes for the requested modulus size is drawn
 * from the inherited random source, and the public exponent is fixed at 65537. The private
 * exponent, the two CRT exponents and the coefficient are then derived from the primes.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.RSA
{
    // ---------------------------------------------------------------------
    // RSA генератор ключевой пары
    // ---------------------------------------------------------------------
    public class KeyPairGenerator : SoftwareKeyPairGenerator
    {
        /// <summary>
        /// Holds the modulus size in bits that is passed to prime generation. The shorter
        /// constructor sets it to 1024.
        /// </summary>
        private int bits;

        // Конструкторы
        public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
            : this(rand, factory, keyFactory, 1024) {}

        public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory, int bits)
            : base(rand, factory, keyFactory)
        {
            // Sizes outside 384 to 16384 bits are rejected here, so Generate only runs with a size
            // in that range.
            if (!(384 <= bits && bits <= 16384))
                throw new ArgumentOutOfRangeException();

            // сохранить параметры
            this.bits = bits;
        }

        // Сгенерировать ключевую пару
        public override void Generate(
            KeyUsage usage, out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey
        )
        {
            BigInteger prime1, prime2;

            // сгенерировать параметры RSA
            RSAPrimeGenerator.GenRSAPrimes(Rand, bits, out prime1, out prime2);

            // получить результат
            BigInteger modulus = prime1.Multiply(prime2);
            BigInteger publicExponent = BigInteger.ValueOf(65537);

            // извлечь сопутствующие значения
            BigInteger u1 = prime1.Subtract(BigInteger.One);
            BigInteger u2 = prime2.Subtract(BigInteger.One);
            // v = (p-1)(q-1), and d is e inverted modulo v. For p = 11 and q = 13, v = 120, and
            // 65537 mod 120 = 17. Since 17*113 = 1921 = 16*120+1, d = 113.
            BigInteger v = u1.Multiply(u2);
            BigInteger privateExponent = publicExponent.ModInverse(v);
            // The CRT exponents are d reduced modulo p-1 and q-1. With d = 113 they are 113 mod 10
            // = 3 and 113 mod 12 = 5.
            BigInteger exponent1 = privateExponent.Remainder(u1);
            BigInteger exponent2 = privateExponent.Remainder(u2);
            // The coefficient is q inverted modulo p. For p = 11 and q = 13 it is 6, since 13*6 =
            // 78 = 7*11+1.
            BigInteger coefficient = prime2.ModInverse(prime1);

            // сформировать ключи
            publicKey = new PublicKey(KeyFactory, modulus, publicExponent);

            // Both keys share the same key factory, and only the private key also receives the
            // factory given to the constructor.
            privateKey = new PrivateKey(
                Factory, KeyFactory,
                modulus, publicExponent, privateExponent,
                prime1, prime2, exponent1, exponent2, coefficient
            );
        }
    }
}
