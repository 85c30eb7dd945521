/*
 * Builds integers from a caller-supplied delegate that fills a byte range.
 */
using System;

namespace Aladdin.Math
{
    public class RandomGenerator
    {
        private GenerateRandomBytes random;

        public RandomGenerator(GenerateRandomBytes random)
        {
            this.random = random;
        }

        public void NextBytes(byte[] buffer)
        {
            this.random(buffer, 0, buffer.Length);
        }

        public int Next()
        {
            // NOTE: Can only generate positive values
            byte[] rand = new byte[4];
            this.random(rand, 0, rand.Length);

            // Bytes are read big-endian, then the top bit is cleared for a result from 0 to
            // int.MaxValue; bytes 80 00 00 01 (hex) give 1.
            int value = 0;
            for (int i = 0; i < rand.Length; i++)
            {
                value <<= 8;
                value |= rand[i];
            }
            return value & 0x7FFFFFFF;
        }

        public int Next(int maxValue)
        {
            // The modulo gives a result in [0, maxValue) for positive maxValue; zero throws
            // DivideByZeroException.
            return Next() % maxValue;
        }

        public int Next(int minValue, int maxValue)
        {
            return (minValue + Next(maxValue - minValue));
        }
    }
}
