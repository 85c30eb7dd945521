using System;

namespace Aladdin.Math
{
    /// <summary>
    /// Immutable signed integer of any size. Byte arrays are big-endian; ToByteArray is two's
    /// complement, ToByteArrayU the magnitude alone.
    /// </summary>
    public class BigInteger : IComparable<BigInteger>, IEquatable<BigInteger>
    {
        private readonly System.Numerics.BigInteger value;

        private BigInteger(System.Numerics.BigInteger value)
        {
            this.value = value;
        }

        /// <summary>
        /// Big-endian magnitude with a sign of -1, 0 or +1; sign 0 needs a zero magnitude.
        /// </summary>
        public BigInteger(int sign, byte[] magnitude)
            : this(sign, magnitude, 0, magnitude.Length)
        {
        }

        public BigInteger(int sign, byte[] magnitude, int offset, int length)
        {
            if (sign < -1 || sign > 1) throw new FormatException("Invalid sign value.");

            System.Numerics.BigInteger abs = FromUnsigned(magnitude, offset, length);
            if (sign == 0 && !abs.IsZero) throw new FormatException("Zero sign with non-zero magnitude.");

            this.value = sign < 0 ? -abs : abs;
        }

        /// <summary>
        /// Big-endian two's complement.
        /// </summary>
        public BigInteger(byte[] bytes)
        {
            if (bytes.Length == 0) throw new FormatException("Zero length BigInteger.");

            byte[] le = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++) le[i] = bytes[bytes.Length - 1 - i];
            this.value = new System.Numerics.BigInteger(le);
        }

        /// <summary>
        /// Uniform random number in [0, 2^bits) from the caller's byte source.
        /// </summary>
        public BigInteger(int bits, GenerateRandomBytes random)
        {
            if (bits < 0) throw new ArgumentException("Number of bits must be non-negative.", "bits");

            this.value = RandomBits(bits, new RandomGenerator(random));
        }

        /// <summary>
        /// Uniform random number in [min, max] from the caller's byte source.
        /// </summary>
        public BigInteger(BigInteger min, BigInteger max, GenerateRandomBytes random)
        {
            if (min.CompareTo(max) > 0) throw new ArgumentException("min may not be greater than max.");

            RandomGenerator generator = new RandomGenerator(random);
            System.Numerics.BigInteger range = max.value - min.value;
            int bits = BitLengthOf(range);

            // Draws of the range's bit length are redrawn until they fall inside the range, so
            // every value is equally likely; at least half of the draws are accepted.
            System.Numerics.BigInteger r;
            do { r = RandomBits(bits, generator); } while (r > range);

            this.value = min.value + r;
        }

        #region Constants

        public static readonly BigInteger Zero = new BigInteger(System.Numerics.BigInteger.Zero);
        public static readonly BigInteger One = new BigInteger(System.Numerics.BigInteger.One);

        public static BigInteger ValueOf(long value)
        {
            return new BigInteger(new System.Numerics.BigInteger(value));
        }

        #endregion

        #region Properties

        /// <summary>
        /// -1, 0 or +1.
        /// </summary>
        public int SignValue
        {
            get { return this.value.Sign; }
        }

        /// <summary>
        /// Bits of the shortest two's complement form without its sign bit; for a positive number
        /// the position of its top bit plus one.
        /// </summary>
        public int BitLength
        {
            get { return BitLengthOf(this.value); }
        }

        /// <summary>
        /// The low 32 bits of the two's complement form.
        /// </summary>
        public int IntValue
        {
            get { return unchecked((int)(uint)(this.value & uint.MaxValue)); }
        }

        #endregion

        #region Arithmetic

        public BigInteger Add(BigInteger b)
        {
            return new BigInteger(this.value + b.value);
        }

        public BigInteger Subtract(BigInteger b)
        {
            return new BigInteger(this.value - b.value);
        }

        public BigInteger Multiply(BigInteger b)
        {
            return new BigInteger(this.value * b.value);
        }

        /// <summary>
        /// Remainder of truncated division: it has the sign of this number.
        /// </summary>
        public BigInteger Remainder(BigInteger m)
        {
            return new BigInteger(System.Numerics.BigInteger.Remainder(this.value, m.value));
        }

        /// <summary>
        /// Residue in [0, m); m must be positive.
        /// </summary>
        public BigInteger Mod(BigInteger m)
        {
            return new BigInteger(Mod(this.value, m.value));
        }

        /// <summary>
        /// this^e mod m; a negative e raises the inverse of this number.
        /// </summary>
        public BigInteger ModPow(BigInteger e, BigInteger m)
        {
            System.Numerics.BigInteger x = Mod(this.value, m.value);
            System.Numerics.BigInteger exponent = e.value;
            if (exponent.Sign < 0)
            {
                x = ModInverse(x, m.value); exponent = -exponent;
            }
            return new BigInteger(System.Numerics.BigInteger.ModPow(x, exponent, m.value));
        }

        /// <summary>
        /// The u in [0, m) with this * u = 1 (mod m); throws ArithmeticException when there is none.
        /// </summary>
        public BigInteger ModInverse(BigInteger m)
        {
            if (m.value.Sign <= 0) throw new ArithmeticException("Modulus must be positive.");

            return new BigInteger(ModInverse(Mod(this.value, m.value), m.value));
        }

        public bool TestBit(int n)
        {
            if (n < 0) throw new ArithmeticException("Bit position must not be negative.");

            return !((this.value >> n) & System.Numerics.BigInteger.One).IsZero;
        }

        #endregion

        #region Montgomery arithmetic

        /// <summary>
        /// this^e mod m, each product reduced by Montgomery's method without division. An even
        /// modulus or a negative exponent takes ModPow.
        /// </summary>
        public BigInteger MontgomeryPower(BigInteger e, BigInteger m)
        {
            if (m.value.IsEven || e.value.Sign < 0) return this.ModPow(e, m);

            Montgomery mont = new Montgomery(m.value);
            System.Numerics.BigInteger x = mont.ToMontgomery(Mod(this.value, m.value));

            // Left to right square and multiply; the running value starts at 1 in Montgomery form.
            System.Numerics.BigInteger r = mont.ToMontgomery(System.Numerics.BigInteger.One % m.value);
            for (int i = e.BitLength - 1; i >= 0; i--)
            {
                r = mont.Multiply(r, r);
                if (e.TestBit(i)) r = mont.Multiply(r, x);
            }
            return new BigInteger(mont.Reduce(r));
        }

        /// <summary>
        /// this * b mod m by one Montgomery product. An even modulus takes plain reduction.
        /// </summary>
        public BigInteger MontgomeryMultiply(BigInteger b, BigInteger m)
        {
            if (m.value.IsEven) return this.Multiply(b).Mod(m);

            Montgomery mont = new Montgomery(m.value);
            // a * (b R) / R = a * b (mod m).
            return new BigInteger(mont.Multiply(Mod(this.value, m.value), mont.ToMontgomery(Mod(b.value, m.value))));
        }

        /// <summary>
        /// Montgomery reduction for an odd modulus m with R = 2^k, k a multiple of 32 above the
        /// bit length of m.
        /// </summary>
        private sealed class Montgomery
        {
            private readonly System.Numerics.BigInteger m;
            private readonly int k;
            private readonly System.Numerics.BigInteger mask;
            private readonly System.Numerics.BigInteger mPrime;

            public Montgomery(System.Numerics.BigInteger m)
            {
                this.m = m;
                this.k = (BitLengthOf(m) + 31) / 32 * 32;
                System.Numerics.BigInteger r = System.Numerics.BigInteger.One << this.k;
                this.mask = r - 1;
                // m' = -m^-1 mod R, so that t + ((t * m') mod R) * m is divisible by R.
                this.mPrime = r - ModInverse(m, r);
            }

            public System.Numerics.BigInteger ToMontgomery(System.Numerics.BigInteger a)
            {
                return (a << this.k) % this.m;
            }

            /// <summary>
            /// t / R mod m for 0 &lt;= t &lt; m * R.
            /// </summary>
            public System.Numerics.BigInteger Reduce(System.Numerics.BigInteger t)
            {
                System.Numerics.BigInteger u = ((t & this.mask) * this.mPrime) & this.mask;
                System.Numerics.BigInteger result = (t + u * this.m) >> this.k;
                return result >= this.m ? result - this.m : result;
            }

            public System.Numerics.BigInteger Multiply(System.Numerics.BigInteger a, System.Numerics.BigInteger b)
            {
                return this.Reduce(a * b);
            }
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Shortest big-endian two's complement form.
        /// </summary>
        public byte[] ToByteArray()
        {
            byte[] le = this.value.ToByteArray();
            Array.Reverse(le);
            return le;
        }

        /// <summary>
        /// Big-endian form in (BitLength + 7) / 8 bytes without a sign byte; empty for zero.
        /// </summary>
        public byte[] ToByteArrayU()
        {
            byte[] signed = this.ToByteArray();
            int length = (this.BitLength + 7) / 8;
            byte[] result = new byte[length];
            Array.Copy(signed, signed.Length - length, result, 0, length);
            return result;
        }

        public override string ToString()
        {
            return this.value.ToString();
        }

        #endregion

        #region Comparison

        public int CompareTo(BigInteger other)
        {
            return this.value.CompareTo(other.value);
        }

        public bool Equals(BigInteger other)
        {
            return (object)other != null && this.value.Equals(other.value);
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as BigInteger);
        }

        public override int GetHashCode()
        {
            return this.value.GetHashCode();
        }

        #endregion

        #region Operators

        public static BigInteger operator +(BigInteger a, BigInteger b) { return a.Add(b); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return a.Subtract(b); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return a.Multiply(b); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return a.Remainder(b); }

        public static BigInteger operator <<(BigInteger a, int n) { return new BigInteger(a.value << n); }
        public static BigInteger operator >>(BigInteger a, int n) { return new BigInteger(a.value >> n); }
        public static BigInteger operator |(BigInteger a, BigInteger b) { return new BigInteger(a.value | b.value); }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            return (object)a == null ? (object)b == null : a.Equals(b);
        }

        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

        public static bool operator <(BigInteger a, BigInteger b) { return a.CompareTo(b) < 0; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.CompareTo(b) > 0; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.CompareTo(b) <= 0; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.CompareTo(b) >= 0; }

        #endregion

        #region Helpers

        private static System.Numerics.BigInteger FromUnsigned(byte[] bytes, int offset, int length)
        {
            // Little-endian with a zero byte on top, so the number reads as non-negative.
            byte[] le = new byte[length + 1];
            for (int i = 0; i < length; i++) le[i] = bytes[offset + length - 1 - i];
            return new System.Numerics.BigInteger(le);
        }

        private static int BitLengthOf(System.Numerics.BigInteger value)
        {
            // A negative number has the bit length of its one's complement.
            if (value.Sign < 0) value = -value - 1;
            if (value.IsZero) return 0;

            byte[] le = value.ToByteArray();
            int top = le.Length - 1;
            if (le[top] == 0) top--;
            return top * 8 + Tools.BitLength(le[top]);
        }

        private static System.Numerics.BigInteger RandomBits(int bits, RandomGenerator random)
        {
            byte[] bytes = new byte[(bits + 7) / 8];
            random.NextBytes(bytes);
            // Clears the bits above the requested length in the top byte.
            if (bytes.Length > 0) bytes[0] &= (byte)(0xFF >> (bytes.Length * 8 - bits));
            return FromUnsigned(bytes, 0, bytes.Length);
        }

        private static System.Numerics.BigInteger Mod(System.Numerics.BigInteger a, System.Numerics.BigInteger m)
        {
            if (m.Sign <= 0) throw new ArithmeticException("Modulus must be positive.");

            System.Numerics.BigInteger r = System.Numerics.BigInteger.Remainder(a, m);
            return r.Sign < 0 ? r + m : r;
        }

        /// <summary>
        /// Inverse of a in [0, m) modulo m > 0 by the extended Euclidean algorithm.
        /// </summary>
        private static System.Numerics.BigInteger ModInverse(System.Numerics.BigInteger a, System.Numerics.BigInteger m)
        {
            System.Numerics.BigInteger r0 = a, r1 = m;
            System.Numerics.BigInteger u0 = System.Numerics.BigInteger.One, u1 = System.Numerics.BigInteger.Zero;
            while (!r1.IsZero)
            {
                System.Numerics.BigInteger q = System.Numerics.BigInteger.DivRem(r0, r1, out System.Numerics.BigInteger r);
                System.Numerics.BigInteger u = u0 - q * u1;
                r0 = r1; r1 = r;
                u0 = u1; u1 = u;
            }
            if (!r0.IsOne) throw new ArithmeticException("Not invertible.");
            return Mod(u0, m);
        }

        #endregion
    }
}
