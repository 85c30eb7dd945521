using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // SET (with a field table) and SET OF (with an element factory). DER order:
    // the elements of a SET OF given by the caller are sorted by their
    // encodings, the fields of a SET are encoded in the order of their tags.

    public class Set : Encodable, IEnumerable<IEncodable>
    {
        private readonly Item[] info; private readonly IEncodable[] values; private readonly bool decoded;

        // Tags that a SET may have
        public static bool IsValidTag(Tag tag) { return tag == Tag.Set; }

        // SET OF
        public Set(IObjectFactory factory, IEncodable encodable)
            : base(encodable.Tag, PC.Constructed, null)
        {
            info = null; values = Item.DecodeElements(factory, encodable);
        }
        public Set(IObjectFactory factory, params IEncodable[] values)
            : base(Tag.Set, PC.Constructed, null)
        {
            info = null; this.values = (IEncodable[])values.Clone();

            byte[][] keys = Array.ConvertAll(this.values, value => value.Encoded);

            Array.Sort(keys, this.values, Comparer<byte[]>.Create(Compare));
        }
        // SET with a field table
        public Set(IEncodable encodable, Item[] info)
            : base(encodable.Tag, PC.Constructed, null)
        {
            this.info = info; values = Item.DecodeSet(info, encodable); decoded = true;
        }
        public Set(Item[] info, params IEncodable[] values)
            : base(Tag.Set, PC.Constructed, null)
        {
            this.info = info; this.values = Item.Prepare(info, values);
        }
        // Contents octets
        public override byte[] Content
        {
            get {
                byte[][] encodings = new byte[values.Length][];

                for (int i = 0; i < values.Length; i++)
                {
                    encodings[i] = (info != null) ? info[i].Encode(values[i], decoded) : values[i].Encoded;
                }
                if (info != null) Array.Sort(encodings, Compare);

                MemoryStream stream = new MemoryStream();

                foreach (byte[] encoded in encodings) stream.Write(encoded, 0, encoded.Length);

                return stream.ToArray();
            }
        }
        // Number of fields or elements
        public int Length { get { return values.Length; } }

        // Field or element
        public IEncodable this[int i]
        {
            get { return values[i] ?? ((info != null) ? info[i].Value : null); }
        }
        // Enumeration of the present fields or elements
        public IEnumerator<IEncodable> GetEnumerator()
        {
            foreach (IEncodable value in values) if (value != null) yield return value;
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        // DER order of encodings (a shorter one first when it is a prefix)
        private static int Compare(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (a[i] != b[i]) return a[i] - b[i];
            }
            return a.Length - b.Length;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // SET OF T

    public class Set<T> : Set, IEnumerable<T> where T : IEncodable
    {
        // Constructors
        public Set(IEncodable encodable) : base(ObjectCreator<T>.Factory(), encodable) {}

        public Set(params T[] values)
            : base(ObjectCreator<T>.Factory(), Array.ConvertAll(values, value => (IEncodable)value)) {}

        // Element
        public new T this[int i] { get { return (T)base[i]; } }

        // Enumeration
        public new IEnumerator<T> GetEnumerator()
        {
            foreach (IEncodable value in (Set)this) yield return (T)value;
        }
    }
}
