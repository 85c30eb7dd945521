/*
 * Represents polynomials over GF(2) as bit vectors, with bit k holding the coefficient of x^k.
 * Addition and subtraction are XOR. Multiplication uses shift-and-add, and division uses long
 * division by shifted XOR. Every result goes through the trimming constructor, so the same
 * polynomial always has the same word array.
 */
using System;

namespace Aladdin.Math
{
    public class Polynom : IEquatable<Polynom>
    {
        /// <summary>
        /// Little-endian words whose highest word is never zero, so an empty array is the zero
        /// polynomial and equality reduces to comparing the arrays.
        /// </summary>
        private uint[] magnitude;

        internal uint[] Magnitude
        {
            get { return this.magnitude; }
        }

        public Polynom()
            : this(new uint[0])
        {
        }

        /// <summary>
        /// Reads the bytes least significant first and drops trailing zero bytes, because they
        /// would be high zero coefficients.
        /// </summary>
        public Polynom(byte[] encoded)
        {
            int length = encoded.Length;
            while (length > 0 && encoded[length - 1] == 0)
                length--;

            this.magnitude = new uint[((length + 3) / 4)];

            int i = 0;
            int j = 0;
            for (i = 0; i < (length / 4) * 4; i += 4)
            {
                this.magnitude[j] <<= 8;
                this.magnitude[j] |= encoded[i + 3];
                this.magnitude[j] <<= 8;
                this.magnitude[j] |= encoded[i + 2];
                this.magnitude[j] <<= 8;
                this.magnitude[j] |= encoded[i + 1];
                this.magnitude[j] <<= 8;
                this.magnitude[j] |= encoded[i + 0];
                j++;
            }
            // The partial top word is read from its highest byte down, so bytes {0x01, 0x02}
            // become 0x0201.
            for (int rem = length % 4; rem > 0; rem--)
            {
                this.magnitude[j] <<= 8;
                this.magnitude[j] |= encoded[i + rem - 1];
            }
        }

        /// <summary>
        /// Copies only up to the highest nonzero word, so the caller's array is not kept and high
        /// zeros are trimmed.
        /// </summary>
        private Polynom(uint[] magnitude)
        {
            int length = magnitude.Length;
            while (length > 0 && magnitude[length - 1] == 0)
                length--;

            this.magnitude = new uint[length];
            Array.Copy(magnitude, this.magnitude, length);
        }

        public byte[] Encoded
        {
            get
            {
                if (this.magnitude.Length == 0)
                    return new byte[0];

                // The byte count comes from the bit length: full low words are written whole, then
                // only the needed low bytes of the top word. BitLength 9 gives 2 bytes.
                byte[] encoded = new byte[(this.BitLength + 7) / 8];
                int i = 0;
                int j = 0;
                while (i < this.magnitude.Length - 1)
                {
                    encoded[j + 0] = (byte)(this.magnitude[i] & 0xFF);
                    encoded[j + 1] = (byte)((this.magnitude[i] >> 8) & 0xFF);
                    encoded[j + 2] = (byte)((this.magnitude[i] >> 16) & 0xFF);
                    encoded[j + 3] = (byte)((this.magnitude[i] >> 24) & 0xFF);
                    i++;
                    j += 4;
                }
                for (int r = encoded.Length - j; r > 0; r--)
                {
                    encoded[j + r - 1] = (byte)((this.magnitude[i] >> (8 * (r - 1))) & 0xFF);
                }
                return encoded;
            }
        }

        public int BitLength
        {
            get
            {
                if (this.magnitude.Length == 0)
                    return 0;

                // The bit length is the degree plus one, and zero for the zero polynomial.
                int intHigMag = (this.magnitude.Length - 1) * 32;
                return intHigMag + Tools.BitLength(this.magnitude[this.magnitude.Length - 1]);
            }
        }

        public bool IsZero()
        {
            return this.magnitude.Length == 0;
        }

        public override bool Equals(object other)
        {
            if (other == (object)this)
                return true;

            if (!(other is Polynom))
                return false;

            return this.Equals((Polynom)other);
        }

        public override int GetHashCode()
        {
            uint hc = (uint)this.magnitude.Length;
            if (this.magnitude.Length > 0)
            {
                hc ^= this.magnitude[0];
                if (this.magnitude.Length == 1)
                    hc ^= this.magnitude[this.magnitude.Length - 1];
            }
            return (int)hc;
        }

        public static bool operator ==(Polynom A, Polynom B)
        {
            if ((object)A == null)
                return (object)B == null;

            return A.Equals(B);
        }

        public static bool operator !=(Polynom A, Polynom B)
        {
            if ((object)A == null)
                return !((object)B == null);

            return !A.Equals(B);
        }

        public bool Equals(Polynom other)
        {
            if ((object)other == null)
                return false;

            if (this.magnitude.Length != other.magnitude.Length)
                return false;

            for (int i = 0; i < this.magnitude.Length; i++)
            {
                if (this.magnitude[i] != other.magnitude[i])
                    return false;
            }
            return true;
        }

        public static Polynom operator <<(Polynom A, int n)
        {
            return A.ShiftLeft(n);
        }

        /// <summary>
        /// Multiplies by x^n. C# masks uint shift counts to their low five bits, so 32 - n and n
        /// act modulo 32 for any n. When n is a multiple of 32, the "&lt;&lt; n" terms would be
        /// unshifted copies and are zeroed. Example: 0b1011 shifted by 2 gives 0b101100.
        /// </summary>
        public Polynom ShiftLeft(int n)
        {
            if (this.magnitude.Length == 0 || n == 0)
                return this;

            uint[] C = new uint[this.magnitude.Length + (n + 31) / 32];

            int j = this.magnitude.Length + (n - 1) / 32;
            bool aligned = n % 32 == 0;

            C[j--] = this.magnitude[this.magnitude.Length - 1] >> (32 - n);
            for (int i = this.magnitude.Length - 1; i >= 1; i--)
            {
                C[j--] = (this.magnitude[i - 1] >> (32 - n)) | (aligned ? 0 : this.magnitude[i] << n);
            }
            C[j] = aligned ? 0 : magnitude[0] << n;
            return new Polynom(C);
        }

        public static Polynom operator +(Polynom A, Polynom B)
        {
            return A.Add(B);
        }

        /// <summary>
        /// In GF(2), subtraction is the same XOR as addition.
        /// </summary>
        public static Polynom operator -(Polynom A, Polynom B)
        {
            return A.Add(B);
        }

        /// <summary>
        /// A cancelled top word is trimmed by the constructor: x^3 + x plus x^3 gives x, one word
        /// shorter if x^3 was the only high word.
        /// </summary>
        public Polynom Add(Polynom B)
        {
            int length = System.Math.Max(this.magnitude.Length, B.magnitude.Length);
            uint[] C = new uint[length];
            Array.Copy(this.magnitude, C, this.magnitude.Length);
            for (int i = 0; i < B.magnitude.Length; i++)
                C[i] ^= B.magnitude[i];
            return new Polynom(C);
        }

        public Polynom Subtract(Polynom B)
        {
            return this.Add(B);
        }

        public static Polynom operator *(Polynom A, Polynom B)
        {
            return A.Multiply(B);
        }

        /// <summary>
        /// Horner's scheme from the top bit of this: shift the product left, then add B where the
        /// bit is set. Leading zero bits shift a zero product. (x + 1)(x + 1): 0 gives 0b11, then
        /// 0b110 ^ 0b11 = 0b101 = x^2 + 1.
        /// </summary>
        public Polynom Multiply(Polynom B)
        {
            Polynom C = Zero;
            for (int i = this.magnitude.Length - 1; i >= 0; i--)
            {
                for (int j = 31; j >= 0; j--)
                {
                    C = C.ShiftLeft(1);
                    if ((this.magnitude[i] & (1 << j)) != 0)
                        C = C.Add(B);
                }
            }
            return C;
        }

        public static Polynom operator /(Polynom A, Polynom B)
        {
            return A.Divide(B);
        }

        public static Polynom operator %(Polynom A, Polynom B)
        {
            return A.Remainder(B);
        }

        /// <summary>
        /// Returns the quotient at index 0 and the remainder at index 1.
        /// </summary>
        public Polynom[] DivideAndRemainder(Polynom B)
        {
            Polynom[] D = new Polynom[2];
            D[1] = this;
            int lenp = B.BitLength;
            int lenq = D[1].BitLength;
            if (lenp > lenq)
            {
                D[0] = new Polynom(new uint[0]);
            }
            else
            {
                // The quotient degree is at most the difference of bit lengths, which fixes the
                // number of words.
                uint[] Q = new uint[(lenq - lenp) / 32 + 1];
                while (lenq >= lenp)
                {
                    // x^3 + x + 1 divided by x + 1 sets bit 2 and leaves 0b111, then sets bit 1
                    // and leaves 1. The quotient is x^2 + x with remainder 1.
                    Q[(lenq - lenp) / 32] |= (1u << ((lenq - lenp) % 32));
                    D[1] = D[1].Add(B.ShiftLeft(lenq - lenp));
                    lenq = D[1].BitLength;
                }
                D[0] = new Polynom(Q);
            }
            return D;
        }

        public Polynom Divide(Polynom B)
        {
            Polynom A = this;
            int lenp = B.BitLength;
            int lenq = A.BitLength;
            if (lenp > lenq)
            {
                return new Polynom(new uint[0]);
            }
            else
            {
                uint[] Q = new uint [(lenq - lenp) / 32 + 1];
                while (lenq >= lenp)
                {
                    Q[(lenq - lenp) / 32] |= (1u << ((lenq - lenp) % 32));
                    A = A.Add(B.ShiftLeft(lenq - lenp));
                    lenq = A.BitLength;
                }
                return new Polynom(Q);
            }
        }

        /// <summary>
        /// Cancels the top bit with a shifted copy of B until the degree falls below B's degree,
        /// leaving the residue.
        /// </summary>
        public Polynom Remainder(Polynom B)
        {
            Polynom A = this;
            int lenp = B.BitLength;
            int lenq = A.BitLength;
            while (lenq >= lenp)
            {
                A = A.Add(B.ShiftLeft(lenq - lenp));
                lenq = A.BitLength;
            }
            return A;
        }

        public static readonly Polynom Zero;
        public static readonly Polynom One;
        public static readonly Polynom Two;

        /// <summary>
        /// Shared constants are built once; the array constructor trims them like any other result.
        /// </summary>
        static Polynom()
        {
            Zero = new Polynom();
            One = new Polynom(new uint[] { 1 });
            Two = new Polynom(new uint[] { 2 });
        }
    }
}
