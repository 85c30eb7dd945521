/*
 * Reads and writes single ASN.1 tag-length-value encodings. Encodable stores a tag, the
 * primitive/constructed flag and the contents octets, and rebuilds the full encoding through
 * EncodeTLV on each read of Encoded. Decode runs the recursive Read, which accepts BER but returns
 * contents in DER form: each child of a constructed value is re-encoded with definite lengths, and
 * constructed universal strings are folded into one primitive value. DecodeChildren and
 * PrimitiveContent later split contents produced this way back into elements or segments. Untyped
 * results are Raw instances.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // Encodable ASN.1 value (one TLV)

    public interface IEncodable
    {
        Tag    Tag     { get; }     // tag of the value
        PC     PC      { get; }     // primitive or constructed
        byte[] Content { get; }     // contents octets (V of TLV)
        /// <summary>
        /// Built from the other three members, so it always carries identifier and length octets in
        /// front of Content.
        /// </summary>
        byte[] Encoded { get; }     // whole encoding (TLV)
    }

    ///////////////////////////////////////////////////////////////////////////
    // Base of all ASN.1 values. Encodes DER (definite lengths); decodes BER
    // and DER (definite and indefinite lengths). Two values are equal when
    // their contents octets are equal, whatever their tags (a value compares
    // equal to its implicitly tagged form).

    public abstract class Encodable : IEncodable
    {
        /// <summary>
        /// The contents array is stored as passed, so changing that array later changes this value.
        /// </summary>
        private readonly Tag tag; private readonly PC pc; private readonly byte[] content;

        // Constructor
        protected Encodable(Tag tag, PC pc, byte[] content)
        {
            this.tag = tag; this.pc = pc; this.content = content;
        }
        // Properties
        public         Tag    Tag     { get { return tag;     } }
        public         PC     PC      { get { return pc;      } }
        /// <summary>
        /// Virtual so a subclass can supply its contents; Encoded and Equals read the property, not
        /// the field, so such an override is used.
        /// </summary>
        public virtual byte[] Content { get { return content; } }
        public         byte[] Encoded { get { return EncodeTLV(tag, pc, Content); } }

        // Comparison by contents octets
        public override bool Equals(object obj)
        {
            // Only contents are compared, so values of different types can be equal: INTEGER 5 (02
            // 01 05) equals OCTET STRING 05 (04 01 05).
            IEncodable other = obj as IEncodable; if (other == null) return false;

            if (ReferenceEquals(this, other)) return true;

            byte[] a = Content; byte[] b = other.Content; if (a.Length != b.Length) return false;

            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false; return true;
        }
        public override int GetHashCode()
        {
            // Hashes only Content, which keeps it consistent with Equals.
            int hash = 17; foreach (byte b in Content) hash = hash * 31 + b; return hash;
        }
        // Check the size bounds given by ObjectCreator<T>.Factory(min, max)
        internal virtual void CheckRange(int min, int max) {}

        ///////////////////////////////////////////////////////////////////////
        // Build a raw value from its parts

        public static IEncodable Encode(Tag tag, PC pc, byte[] content)
        {
            return new Raw(tag, pc, content);
        }
        ///////////////////////////////////////////////////////////////////////
        // Decode one value that takes all the bytes

        public static IEncodable Decode(byte[] encoded)
        {
            return Decode(encoded, 0, encoded.Length);
        }
        public static IEncodable Decode(byte[] data, int offset, int length)
        {
            int position = offset; IEncodable encodable = Read(data, ref position, offset + length);

            // Trailing bytes are rejected: 04 01 AA FF fails, because one byte is left after the
            // OCTET STRING.
            if (position != offset + length) throw new InvalidDataException();

            return encodable;
        }
        // Decode the elements of a constructed value
        internal static List<IEncodable> DecodeChildren(IEncodable encodable)
        {
            // The contents came from Read, so children have definite lengths and can be read one
            // after another until the array ends.
            if (encodable.PC != PC.Constructed) throw new InvalidDataException();

            byte[] data = encodable.Content; List<IEncodable> list = new List<IEncodable>();

            for (int position = 0; position < data.Length; )
            {
                list.Add(Read(data, ref position, data.Length));
            }
            return list;
        }
        // Contents of a string type; a constructed (BER) string is joined from its segments
        internal static byte[] PrimitiveContent(IEncodable encodable)
        {
            // Recursion handles segments that are themselves constructed.
            if (encodable.PC == PC.Primitive) return encodable.Content;

            MemoryStream stream = new MemoryStream();

            foreach (IEncodable segment in DecodeChildren(encodable))
            {
                byte[] content = PrimitiveContent(segment); stream.Write(content, 0, content.Length);
            }
            return stream.ToArray();
        }
        ///////////////////////////////////////////////////////////////////////
        // DER encoding of a TLV

        internal static byte[] EncodeTLV(Tag tag, PC pc, byte[] content)
        {
            MemoryStream stream = new MemoryStream(content.Length + 8);

            // Class and PC values are the raw bit masks that Read extracts with 0xC0 and 0x20, so
            // ORing them gives the identifier octet.
            int first = (int)tag.Class | (int)pc;
            if (tag.Type < 0) throw new InvalidOperationException();

            if (tag.Type < 31) stream.WriteByte((byte)(first | tag.Type));
            else {
                stream.WriteByte((byte)(first | 0x1F));

                // Finds the highest non-zero 7-bit group; for type 200, 200>>7 is 1, so shift
                // stops at 7 and the bytes are 0x81 then 0x48.
                int shift = 28; while (shift > 0 && (tag.Type >> shift) == 0) shift -= 7;

                for (; shift > 0; shift -= 7) stream.WriteByte((byte)(0x80 | ((tag.Type >> shift) & 0x7F)));

                stream.WriteByte((byte)(tag.Type & 0x7F));
            }
            // Long form for 0x80 and above: length 300 gives count 2, so 0x82 0x01 0x2C is
            // written.
            if (content.Length < 0x80) stream.WriteByte((byte)content.Length);
            else {
                int count = 1; while (count < 4 && (content.Length >> (8 * count)) != 0) count++;

                stream.WriteByte((byte)(0x80 | count));

                for (int i = count - 1; i >= 0; i--) stream.WriteByte((byte)(content.Length >> (8 * i)));
            }
            stream.Write(content, 0, content.Length); return stream.ToArray();
        }
        ///////////////////////////////////////////////////////////////////////
        // BER decoding of a TLV

        private static int ReadByte(byte[] data, ref int position, int end)
        {
            // Every read is bounded by end, so truncated input fails instead of running into later
            // data.
            if (position >= end) throw new InvalidDataException(); return data[position++];
        }
        private static IEncodable Read(byte[] data, ref int position, int end)
        {
            // identifier octets
            int first = ReadByte(data, ref position, end); int number = first & 0x1F;
            if (number == 0x1F)
            {
                number = 0; int b;
                do {
                    // Stops before the next 7-bit shift could overflow int.
                    if (number > (Int32.MaxValue >> 7)) throw new InvalidDataException();

                    b = ReadByte(data, ref position, end); number = (number << 7) | (b & 0x7F);
                }
                while ((b & 0x80) != 0);
            }
            Tag tag = new Tag((Class)(first & 0xC0), number); PC pc = (PC)(first & 0x20);

            // length octets
            int length = ReadByte(data, ref position, end); int limit;
            // 0x80 is the indefinite form, allowed only on constructed values; limit -1 marks it.
            if (length == 0x80)
            {
                // indefinite length: elements up to the end-of-contents octets
                if (pc != PC.Constructed) throw new InvalidDataException(); limit = -1;
            }
            else {
                if (length > 0x80)
                {
                    // Up to four length octets; four octets with the top bit set turn negative and
                    // are rejected below.
                    int count = length & 0x7F; if (count > 4) throw new InvalidDataException();

                    length = 0; for (int i = 0; i < count; i++)
                    {
                        length = (length << 8) | ReadByte(data, ref position, end);
                    }
                    if (length < 0) throw new InvalidDataException();
                }
                // The contents must fit within the enclosing bound.
                if (length > end - position) throw new InvalidDataException(); limit = position + length;
            }
            byte[] content;
            if (pc == PC.Primitive)
            {
                content = new byte[length]; Array.Copy(data, position, content, 0, length); position += length;
            }
            else {
                // elements in DER form (definite lengths)
                MemoryStream stream = new MemoryStream();
                while (true)
                {
                    // Indefinite contents end at two zero octets, which are consumed but not kept.
                    if (limit < 0)
                    {
                        if (position + 2 > end) throw new InvalidDataException();

                        if (data[position] == 0 && data[position + 1] == 0) { position += 2; break; }
                    }
                    else if (position == limit) break;

                    // A child of an indefinite value is bounded only by the outer end. Re-encoding
                    // through Encoded turns any nested indefinite length into a definite one.
                    byte[] encoded = Read(data, ref position, (limit < 0) ? end : limit).Encoded;

                    stream.Write(encoded, 0, encoded.Length);
                }
                content = stream.ToArray();

                // a constructed string in DER form is primitive
                if (tag.Class == Class.Universal && Array.IndexOf(strings, tag.Type) >= 0)
                {
                    Raw raw = new Raw(tag, pc, content);

                    // BIT STRING segments are joined by BitString; the other string types use
                    // PrimitiveContent.
                    return new Raw(tag, PC.Primitive, (tag.Type == 3) ? new BitString(raw).Content : PrimitiveContent(raw));
                }
            }
            return new Raw(tag, pc, content);
        }
        // Universal string types (BIT STRING, OCTET STRING, character strings, times)
        private static readonly int[] strings = { 3, 4, 12, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 };

        ///////////////////////////////////////////////////////////////////////
        // Value kept as it was decoded (untyped)

        private sealed class Raw : Encodable
        {
            /// <summary>
            /// Adds nothing to Encodable and only keeps a decoded or hand-built value without a
            /// type.
            /// </summary>
            public Raw(Tag tag, PC pc, byte[] content) : base(tag, pc, content) {}
        }
    }
}
