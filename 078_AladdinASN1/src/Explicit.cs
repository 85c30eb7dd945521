/*
 * Models an EXPLICIT-tagged ASN.1 value. Decoding takes an encoded constructed value, requires
 * exactly one child and decodes that child as T with T's factory. Encoding keeps the outer tag and
 * uses the inner value's full encoding as its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // [n] EXPLICIT T: a constructed value that holds one inner value

    public class Explicit<T> : Encodable where T : IEncodable
    {
        private readonly T inner;

        // Constructors
        public Explicit(IEncodable encodable) : base(encodable.Tag, PC.Constructed, null)
        {
            List<IEncodable> children = DecodeChildren(encodable);

            // Zero children or more than one are rejected with InvalidDataException.
            if (children.Count != 1) throw new InvalidDataException();

            inner = (T)ObjectCreator<T>.Factory().Decode(children[0]);
        }
        public Explicit(Tag tag, T inner) : base(tag, PC.Constructed, null) { this.inner = inner; }

        // Inner value
        public T Inner { get { return inner; } }

        // Contents octets
        public override byte[] Content { get { return inner.Encoded; } }
    }
}
