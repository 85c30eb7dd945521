/*
 * Converts an object identifier between its dotted text form and its BER content octets. The
 * string constructor packs the arcs through Join. The decoding constructor takes primitive content
 * and rejects it when it is empty or when its last octet still has the continuation bit set. Value
 * rebuilds the dotted string from Content on every read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // OBJECT IDENTIFIER (value: the dotted form)

    public class ObjectIdentifier : Encodable
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.ObjectIdentifier; }

        // Constructors
        public ObjectIdentifier(string value) : base(Tag.ObjectIdentifier, PC.Primitive, Join(value)) {}

        public ObjectIdentifier(IEncodable encodable) : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable))
        {
            // A set high bit on the last octet means the final subidentifier is cut off, and empty
            // content holds no arcs at all.
            if (Content.Length == 0 || (Content[Content.Length - 1] & 0x80) != 0) throw new InvalidDataException();
        }
        // Value
        public string Value
        {
            get {
                StringBuilder builder = new StringBuilder(); System.Numerics.BigInteger arc = 0; bool first = true;

                foreach (byte b in Content)
                {
                    // Each octet adds seven bits to the current subidentifier; a set high bit
                    // means more octets follow, so nothing is written yet.
                    arc = (arc << 7) | (b & 0x7F); if ((b & 0x80) != 0) continue;

                    // The first subidentifier packs two arcs: below 80 the top arc is arc/40, and
                    // from 80 up it is always 2 (42 gives 1.2, 100 gives 2.20).
                    if (first)
                    {
                        // the first subidentifier holds the first two arcs
                        int top = (arc < 80) ? (int)(arc / 40) : 2; builder.Append(top).Append('.').Append(arc - 40 * top);
                    }
                    else builder.Append('.').Append(arc);

                    arc = 0; first = false;
                }
                return builder.ToString();
            }
        }
        private static byte[] Join(string value)
        {
            // At least two arcs are required, so "1" alone throws.
            string[] parts = value.Split('.'); if (parts.Length < 2) throw new ArgumentException();

            System.Numerics.BigInteger[] arcs = new System.Numerics.BigInteger[parts.Length - 1];
            for (int i = 1; i < parts.Length; i++)
            {
                // Arcs after the first are parsed as non-negative big integers; arcs[i - 1] holds
                // part i.
                if (!System.Numerics.BigInteger.TryParse(parts[i], out arcs[i - 1]) || arcs[i - 1].Sign < 0)
                {
                    throw new ArgumentException();
                }
            }
            // The top arc must be 0, 1 or 2, and below 2 the next arc must be under 40, or the
            // packed first subidentifier could not be split back apart.
            int top; if (!Int32.TryParse(parts[0], out top) || top < 0 || top > 2 || (top < 2 && arcs[0] >= 40))
            {
                throw new ArgumentException();
            }
            // The first two arcs become one subidentifier: "1.2.840" gives 42 and 840.
            arcs[0] += 40 * top; List<byte> content = new List<byte>();

            foreach (System.Numerics.BigInteger arc in arcs)
            {
                List<byte> octets = new List<byte>(); System.Numerics.BigInteger x = arc;

                // Base-128, most significant group first, with the high bit on every octet except
                // the last: 840 = 6*128+72 gives 0x86 0x48. The do-while writes a single 0x00 for
                // an arc of 0.
                do { octets.Insert(0, (byte)((int)(x & 0x7F) | (octets.Count > 0 ? 0x80 : 0))); x >>= 7; } while (x > 0);

                content.AddRange(octets);
            }
            return content.ToArray();
        }
    }
}
