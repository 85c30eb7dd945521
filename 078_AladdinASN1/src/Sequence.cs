using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // SEQUENCE (with a field table) and SEQUENCE OF (with an element factory)

    public class Sequence : Encodable, IEnumerable<IEncodable>
    {
        private readonly Item[] info; private readonly IEncodable[] values; private readonly bool decoded;

        // Tags that a SEQUENCE may have
        public static bool IsValidTag(Tag tag) { return tag == Tag.Sequence; }

        // Any SEQUENCE: the elements are kept as they are
        public Sequence(IEncodable encodable) : this(ImplicitCreator.Factory, encodable) {}

        // SEQUENCE OF
        public Sequence(IObjectFactory factory, IEncodable encodable)
            : base(encodable.Tag, PC.Constructed, null)
        {
            info = null; values = Item.DecodeElements(factory, encodable);
        }
        public Sequence(IObjectFactory factory, params IEncodable[] values)
            : base(Tag.Sequence, PC.Constructed, null)
        {
            info = null; this.values = (IEncodable[])values.Clone();
        }
        // SEQUENCE with a field table
        public Sequence(IEncodable encodable, Item[] info)
            : base(encodable.Tag, PC.Constructed, null)
        {
            this.info = info; values = Item.DecodeSequence(info, encodable); decoded = true;
        }
        public Sequence(Item[] info, params IEncodable[] values)
            : base(Tag.Sequence, PC.Constructed, null)
        {
            this.info = info; this.values = Item.Prepare(info, values);
        }
        // Contents octets: the fields or elements in order
        public override byte[] Content
        {
            get {
                MemoryStream stream = new MemoryStream();

                for (int i = 0; i < values.Length; i++)
                {
                    byte[] encoded = (info != null) ? info[i].Encode(values[i], decoded) : values[i].Encoded;

                    stream.Write(encoded, 0, encoded.Length);
                }
                return stream.ToArray();
            }
        }
        // Number of fields or elements
        public int Length { get { return values.Length; } }

        // Field or element (an absent field reads as its DEFAULT value or null)
        public IEncodable this[int i]
        {
            get { return values[i] ?? ((info != null) ? info[i].Value : null); }
            set { values[i] = value; }
        }
        // Enumeration of the present fields or elements
        public IEnumerator<IEncodable> GetEnumerator()
        {
            foreach (IEncodable value in values) if (value != null) yield return value;
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // SEQUENCE OF T

    public class Sequence<T> : Sequence, IEnumerable<T> where T : IEncodable
    {
        // Constructors
        public Sequence(IEncodable encodable) : base(ObjectCreator<T>.Factory(), encodable) {}

        public Sequence(params T[] values)
            : base(ObjectCreator<T>.Factory(), Array.ConvertAll(values, value => (IEncodable)value)) {}

        // Element
        public new T this[int i] { get { return (T)base[i]; } }

        // Enumeration
        public new IEnumerator<T> GetEnumerator()
        {
            foreach (IEncodable value in (Sequence)this) yield return (T)value;
        }
    }
}
