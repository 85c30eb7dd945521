/*
 * Primitive ASN.1 types built on Encodable: NULL, BOOLEAN, INTEGER, OCTET STRING, BIT STRING and
 * named bit lists. Each type has a constructor that encodes a value and a constructor that takes a
 * decoded IEncodable, checks the shape of its content and throws InvalidDataException when it does
 * not fit. Value reads the content back. The Validate helpers take an encode flag: they throw
 * ArgumentException for a value the caller supplied and InvalidDataException for a decoded one.
 * The CheckRange overrides always pass false.
 */
using System;
using System.IO;
using Aladdin.Math;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // NULL

    public class Null : Encodable
    {
        /// <summary>
        /// Shared instance whose content is empty.
        /// </summary>
        public static readonly Null Instance = new Null();

        public static bool IsValidTag(Tag tag) { return tag == Tag.Null; }

        // Constructors
        public Null() : base(Tag.Null, PC.Primitive, new byte[0]) {}

        public Null(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable))
        {
            // NULL content must have no octets.
            if (Content.Length != 0) throw new InvalidDataException();
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // BOOLEAN

    public class Boolean : Encodable
    {
        /// <summary>
        /// The value constructor writes 0xFF for true and 0x00 for false.
        /// </summary>
        public static readonly Boolean True  = new Boolean(true );
        public static readonly Boolean False = new Boolean(false);

        public static bool IsValidTag(Tag tag) { return tag == Tag.Boolean; }

        // Constructors
        public Boolean(bool value) : base(Tag.Boolean, PC.Primitive, new byte[] { (byte)(value ? 0xFF : 0x00) }) {}

        public Boolean(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable))
        {
            // Exactly one octet is required. Value treats any nonzero octet as true, so 0x01 also
            // decodes as true.
            if (Content.Length != 1) throw new InvalidDataException();
        }
        // Value
        public bool Value { get { return Content[0] != 0; } }
    }

    ///////////////////////////////////////////////////////////////////////////
    // INTEGER

    public class Integer : Encodable
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.Integer; }

        // Constructors
        public Integer(int value) : this(BigInteger.ValueOf(value)) {}

        public Integer(BigInteger value) : base(Tag.Integer, PC.Primitive, value.ToByteArray()) {}

        public Integer(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable))
        {
            // Only empty content is rejected; the octets themselves are not checked.
            if (Content.Length == 0) throw new InvalidDataException();
        }
        // Value
        public BigInteger Value    { get { return new BigInteger(Content); } }
        public int        IntValue { get { return Value.IntValue;          } }

        // Check the value (encode: value given by the caller, else decoded)
        public static void Validate(Integer value, bool encode, int min)
        {
            // With no upper bound given, the maximum is Int32.MaxValue.
            Validate(value, encode, min, Int32.MaxValue);
        }
        public static void Validate(Integer value, bool encode, int min, int max)
        {
            // A null value passes without any check.
            if (value == null) return; BigInteger x = value.Value;

            // Both bounds are inclusive: with min 0 and max 255, 0 and 255 pass and 256 fails.
            if (x.CompareTo(BigInteger.ValueOf(min)) >= 0 && x.CompareTo(BigInteger.ValueOf(max)) <= 0) return;

            // The exception type tells a bad caller argument (ArgumentException) from bad decoded
            // data (InvalidDataException).
            if (encode) throw new ArgumentException(); throw new InvalidDataException();
        }
        internal override void CheckRange(int min, int max) { Validate(this, false, min, max); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // OCTET STRING

    public class OctetString : Encodable
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.OctetString; }

        // Constructors
        public OctetString(byte[] value) : base(Tag.OctetString, PC.Primitive, value) {}

        /// <summary>
        /// The decoded content is taken as it is, with any length including zero.
        /// </summary>
        public OctetString(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable)) {}

        // Value
        public byte[] Value { get { return Content; } }

        // Check the size in octets (encode: value given by the caller, else decoded)
        public static void Validate(OctetString value, bool encode, int min, int max)
        {
            // Here min and max count octets; a null value passes.
            if (value == null || (value.Value.Length >= min && value.Value.Length <= max)) return;

            if (encode) throw new ArgumentException(); throw new InvalidDataException();
        }
        internal override void CheckRange(int min, int max) { Validate(this, false, min, max); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // BIT STRING (contents: the number of unused bits, then the bits)

    public class BitString : Encodable
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.BitString; }

        // Constructors
        public BitString(byte[] value) : this(value, value.Length * 8) {}

        /// <summary>
        /// Join adds the leading count of unused bits and clears those bits.
        /// </summary>
        public BitString(byte[] value, int bits) : base(Tag.BitString, PC.Primitive, Join(value, bits)) {}

        // The integer in big-endian order, as the leading bits
        public BitString(BigInteger value, int bits) : this(Shift(value, bits), bits) {}

        /// <summary>
        /// Contents accepts both primitive and constructed encodings.
        /// </summary>
        public BitString(IEncodable encodable) : base(encodable.Tag, PC.Primitive, Contents(encodable)) {}

        // Bits (the unused bits of the last octet are zero)
        public byte[] Value
        {
            get {
                // Strips the leading unused-bit count and returns a copy, so callers may change
                // it. Bits is 8 times this length minus that count.
                byte[] value = new byte[Content.Length - 1]; Array.Copy(Content, 1, value, 0, value.Length); return value;
            }
        }
        // Number of bits
        private int Bits { get { return Value.Length * 8 - Content[0]; } }

        // The bits as a nonnegative integer
        public BigInteger ToBigInteger()
        {
            // The unused count comes from the first content octet, which Value leaves out.
            byte[] value = Value; int unused = Content[0];

            // shift the bits right over the unused bits
            for (int i = value.Length - 1; i >= 0; i--)
            {
                // The loop runs from the last octet to the first so that value[i - 1] still holds
                // its unshifted bits when it is read. With 4 unused bits, 0xAB 0xC0 becomes 0x0A
                // 0xBC. With 0 unused bits, the carry shifted by 8 is cut off by the byte cast.
                value[i] = (byte)((value[i] >> unused) | ((i > 0) ? (value[i - 1] << (8 - unused)) : 0));
            }
            // The shifted octets are read as a nonnegative magnitude.
            return new BigInteger(1, value);
        }
        // Check the number of bits (encode: value given by the caller, else decoded)
        public static void Validate(BitString value, bool encode, int min, int max)
        {
            // Here the bounds count bits, not octets.
            if (value == null || (value.Bits >= min && value.Bits <= max)) return;

            if (encode) throw new ArgumentException(); throw new InvalidDataException();
        }
        private static byte[] Join(byte[] value, int bits)
        {
            // The length is rounded up to whole octets: 10 bits gives 2 octets with 6 unused bits.
            // Octets of value beyond that length are dropped; a negative bit count or a value that
            // is too short throws.
            int length = (bits + 7) / 8; if (bits < 0 || length > value.Length) throw new ArgumentException();

            byte[] content = new byte[length + 1]; content[0] = (byte)(length * 8 - bits);

            Array.Copy(value, 0, content, 1, length);

            // Clears the unused low bits of the last octet so Value keeps its zero-padding rule.
            // With 6 unused bits the mask is 0xC0. Zero bits gives content { 0 }.
            if (length > 0) content[length] &= (byte)(0xFF << content[0]); return content;
        }
        private static byte[] Shift(BigInteger value, int bits)
        {
            // Right-aligns the magnitude in length octets, then shifts it left over the unused
            // bits so the integer fills the leading bits.
            int length = (bits + 7) / 8; int unused = length * 8 - bits; byte[] magnitude = value.ToByteArray();

            // Leading zero octets are skipped before the size check.
            int start = 0; while (start < magnitude.Length && magnitude[start] == 0) start++;

            // More significant octets than fit in length octets throws.
            if (magnitude.Length - start > length) throw new ArgumentException();

            byte[] result = new byte[length]; Array.Copy(magnitude, start, result, length - (magnitude.Length - start), magnitude.Length - start);

            // shift the bits left over the unused bits
            for (int i = 0; i < length; i++)
            {
                // Any bit that would shift out of the first octet means the value is wider than
                // bits. For example, 0x1F with 4 bits has 1 left after >> 4, so it throws.
                if (i == 0 && (result[0] >> (8 - unused)) != 0) throw new ArgumentException();

                // The loop runs left to right so that result[i + 1] is still unshifted when it is
                // read. With 12 bits, 0xABC goes from 0x0A 0xBC to 0xAB 0xC0.
                result[i] = (byte)((result[i] << unused) | ((i + 1 < length) ? (result[i + 1] >> (8 - unused)) : 0));
            }
            return result;
        }
        // Contents of a primitive or constructed (BER) bit string
        private static byte[] Contents(IEncodable encodable)
        {
            if (encodable.PC == PC.Primitive)
            {
                byte[] content = encodable.Content;

                // Primitive content needs a count octet of at most 7, and content with no bit
                // octets must declare 0 unused bits.
                if (content.Length == 0 || content[0] > 7 || (content.Length == 1 && content[0] != 0))
                {
                    throw new InvalidDataException();
                }
                return content;
            }
            // Constructed form: octet 0 is a placeholder for the unused count, and each segment's
            // bits are appended after it.
            MemoryStream stream = new MemoryStream(); stream.WriteByte(0);

            foreach (IEncodable segment in DecodeChildren(encodable))
            {
                // Recursing through Contents accepts nested constructed segments and checks each
                // primitive one.
                byte[] content = Contents(segment); stream.Write(content, 1, content.Length - 1);

                // Octet 0 is overwritten with each segment's count, so the result keeps the last
                // segment's count. The position then returns to the end for the next write.
                stream.Position = 0; stream.WriteByte(content[0]); stream.Position = stream.Length;
            }
            return stream.ToArray();
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Named bit list (BIT STRING): bit n of the value is the named bit n

    public class BitFlags : Encodable
    {
        /// <summary>
        /// This uses the same tag as BitString; the two classes differ only in how they read the
        /// bits.
        /// </summary>
        public static bool IsValidTag(Tag tag) { return tag == Tag.BitString; }

        // Constructors
        public BitFlags(long value) : base(Tag.BitString, PC.Primitive, Join(value)) {}

        /// <summary>
        /// The enum value is taken through Convert.ToInt64.
        /// </summary>
        public BitFlags(Enum value) : this(Convert.ToInt64(value)) {}

        public BitFlags(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable))
        {
            // At most 9 octets are allowed: the count octet plus 8 octets, so every named bit fits
            // in a long.
            if (Content.Length == 0 || Content[0] > 7 || Content.Length > 9) throw new InvalidDataException();
        }
        // Value
        public long Value
        {
            get {
                // Bit i of the result is the i-th bit of the string, counted from the top bit of
                // the first bit octet. For example, { 0x05, 0xA0 } gives bits 0 and 2, which is 5.
                // Unused bits are read as well.
                long value = 0; for (int i = 0; i < (Content.Length - 1) * 8; i++)
                {
                    if ((Content[1 + i / 8] & (0x80 >> (i % 8))) != 0) value |= 1L << i;
                }
                return value;
            }
        }
        // DER: no trailing zero bits
        private static byte[] Join(long value)
        {
            // Finds the highest set bit plus one: 0 gives 0 bits, and a negative value gives 64.
            int bits = 64; while (bits > 0 && ((value >> (bits - 1)) & 1) == 0) bits--;

            // The content is sized to the highest set bit, so there are no trailing zero bits. For
            // example, 5 needs 3 bits and gives { 0x05, 0xA0 }.
            byte[] content = new byte[1 + (bits + 7) / 8]; content[0] = (byte)((content.Length - 1) * 8 - bits);

            for (int i = 0; i < bits; i++)
            {
                // Bit i goes into octet i/8 counting down from 0x80, the reverse of numeric bit
                // order.
                if (((value >> i) & 1) != 0) content[1 + i / 8] |= (byte)(0x80 >> (i % 8));
            }
            return content;
        }
    }
}
