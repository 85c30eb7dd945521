using System;

namespace Aladdin.CAPI.ANSI.RSA
{
    // ---------------------------------------------------------------------
    // Генерация простых чисел для ключей RSA
    // ---------------------------------------------------------------------
    public static class RSAPrimeGenerator
    {
        // открытая экспонента, с которой используются простые числа
        private static readonly System.Numerics.BigInteger E = 65537; 

        // сгенерировать пару простых чисел p > q, произведение которых имеет размер bits
        public static void GenRSAPrimes(IRand rand, int bits, 
            out Aladdin.Math.BigInteger prime1, out Aladdin.Math.BigInteger prime2)
        {
            // сгенерировать простые числа
            System.Numerics.BigInteger p = GenPrime(rand, (bits + 1) / 2); 
            System.Numerics.BigInteger q; do { q = GenPrime(rand, bits / 2); } while (q == p); 

            // упорядочить простые числа
            if (p < q) { System.Numerics.BigInteger t = p; p = q; q = t; }

            // вернуть простые числа
            prime1 = Convert(p); prime2 = Convert(q); 
        }
        // сгенерировать простое число заданного размера
        private static System.Numerics.BigInteger GenPrime(IRand rand, int bits)
        {
            byte[] buffer = new byte[(bits + 7) / 8]; for (;;)
            {
                // сгенерировать случайные данные
                rand.Generate(buffer, 0, buffer.Length); int extra = buffer.Length * 8 - bits; 

                // установить два старших бита и младший бит
                buffer[0] &= (byte)(0xFF >> extra); buffer[0] |= (byte)(0xC0 >> extra); 
                if (extra == 7) buffer[1] |= 0x80; buffer[buffer.Length - 1] |= 0x01; 

                // преобразовать в число
                System.Numerics.BigInteger n = FromBigEndian(buffer); 

                // проверить взаимную простоту p - 1 и открытой экспоненты
                if (((n - 1) % E).IsZero) continue; 

                // проверить простоту числа
                if (IsProbablePrime(rand, n, 40)) return n; 
            }
        }
        // тест Миллера-Рабина
        private static bool IsProbablePrime(IRand rand, System.Numerics.BigInteger n, int rounds)
        {
            // проверить делимость на малые простые числа
            foreach (int p in SmallPrimes) if ((n % p).IsZero) return n == p; 

            // n - 1 = d * 2^s
            System.Numerics.BigInteger d = n - 1; int s = 0; while (d.IsEven) { d >>= 1; s++; }

            byte[] buffer = new byte[n.ToByteArray().Length]; 
            for (int i = 0; i < rounds; i++)
            {
                // выбрать основание 2 <= a <= n - 2
                rand.Generate(buffer, 0, buffer.Length); 
                System.Numerics.BigInteger a = FromBigEndian(buffer) % (n - 3) + 2; 

                // вычислить a^d mod n
                System.Numerics.BigInteger x = System.Numerics.BigInteger.ModPow(a, d, n); 
                if (x.IsOne || x == n - 1) continue; bool witness = true; 

                // возвести в квадрат s - 1 раз
                for (int r = 1; r < s && witness; r++)
                {
                    x = System.Numerics.BigInteger.ModPow(x, 2, n); if (x == n - 1) witness = false; 
                }
                if (witness) return false; 
            }
            return true; 
        }
        // преобразовать беззнаковое число из представления big-endian
        private static System.Numerics.BigInteger FromBigEndian(byte[] data)
        {
            byte[] le = new byte[data.Length + 1]; 
            for (int i = 0; i < data.Length; i++) le[i] = data[data.Length - 1 - i]; 
            return new System.Numerics.BigInteger(le); 
        }
        // преобразовать число в Aladdin.Math.BigInteger
        private static Aladdin.Math.BigInteger Convert(System.Numerics.BigInteger value)
        {
            byte[] le = value.ToByteArray(); byte[] be = new byte[le.Length]; 
            for (int i = 0; i < le.Length; i++) be[i] = le[le.Length - 1 - i]; 
            return new Aladdin.Math.BigInteger(1, be); 
        }
        // малые простые числа
        private static readonly int[] SmallPrimes = { 
            3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97 
        }; 
    }
}
