using System;
using System.Collections.Generic;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // How a field of a SEQUENCE, SET or CHOICE is used. Optional and Default
    // fields may be absent; Explicit with a tag means [n] EXPLICIT in a SEQUENCE
    // or SET. All other names mean a field that must be present, tagged
    // implicitly when a tag is given (as is every tagged CHOICE alternative
    // except a CHOICE; a tagged CHOICE or ANY field is always explicit).

    [Flags]
    public enum TypeUse
    {
        Required = 0, Mandatory = 0, Normal = 0, Norm = 0, Value = 0, Untagged = 0, Empty = 0,
        None     = 0, Named     = 0, Any    = 0, Encodable = 0, Primitive = 0, Implicit = 0,

        Optional = 1,
        Default  = 2, DEFAULT = 2,
        Explicit = 4
    }

    ///////////////////////////////////////////////////////////////////////////
    // One field of a SEQUENCE, SET or CHOICE

    public class Item
    {
        // Constructors
        public Item(IObjectFactory factory) : this(factory, TypeUse.Required, Tag.Any, null) {}
        public Item(IObjectFactory factory, TypeUse use) : this(factory, use, Tag.Any, null) {}
        public Item(IObjectFactory factory, TypeUse use, Tag tag) : this(factory, use, tag, null) {}
        public Item(IObjectFactory factory, TypeUse use, Tag tag, IEncodable value)
        {
            this.factory = factory; this.use = use; this.tag = tag ?? Tag.Any; this.value = value;
        }
        // Constructors with the factory method (ObjectCreator<T>.Factory without parentheses)
        public Item(Func<IObjectFactory> factory, TypeUse use) : this(factory(), use, Tag.Any, null) {}
        public Item(Func<IObjectFactory> factory, TypeUse use, Tag tag) : this(factory(), use, tag, null) {}

        private readonly IObjectFactory factory; private readonly TypeUse use;
        private readonly Tag            tag;     private readonly IEncodable value;

        // Properties
        internal IEncodable Value { get { return value; } }   // DEFAULT value

        // Whether the field may be absent
        internal bool IsOptional
        {
            get { return (use & (TypeUse.Optional | TypeUse.Default)) != 0 || value != null; }
        }
        // Whether the tag wraps the value ([n] EXPLICIT). A CHOICE and an ANY
        // cannot be tagged implicitly, so a tag on them is explicit in a SEQUENCE or SET.
        internal bool IsExplicit(bool inChoice)
        {
            if (tag == Tag.Any) return false;

            if (factory is Choice) return true; if (inChoice) return false;

            return (use & TypeUse.Explicit) != 0 || factory is ImplicitCreator;
        }
        // Whether the field matches a tag
        internal bool IsValidTag(Tag tag)
        {
            return (this.tag == Tag.Any) ? factory.IsValidTag(tag) : (tag == this.tag);
        }
        // Decode the field
        internal IEncodable Decode(IEncodable encodable, bool inChoice)
        {
            if (!IsExplicit(inChoice)) return factory.Decode(encodable);

            List<IEncodable> children = Encodable.DecodeChildren(encodable);

            if (children.Count != 1) throw new InvalidDataException();

            return factory.Decode(children[0]);
        }
        // Prepare a field value given by the caller: apply an implicit tag
        internal IEncodable Prepare(IEncodable encodable)
        {
            if (encodable == null || tag == Tag.Any || IsExplicit(false) || encodable.Tag == tag) return encodable;

            return factory.Decode(Encodable.Encode(tag, encodable.PC, encodable.Content));
        }
        // Encoding of the field: nothing when it is absent or, unless it was
        // decoded (then it is kept as it came), when it equals its DEFAULT
        internal byte[] Encode(IEncodable encodable, bool decoded)
        {
            if (encodable == null) return new byte[0];

            if (!decoded && value != null && value.Equals(encodable)) return new byte[0];

            if (!IsExplicit(false)) return encodable.Encoded;

            return Encodable.EncodeTLV(tag, PC.Constructed, encodable.Encoded);
        }

        ///////////////////////////////////////////////////////////////////////
        // Fields of a SEQUENCE in order

        internal static IEncodable[] DecodeSequence(Item[] info, IEncodable encodable)
        {
            List<IEncodable> children = Encodable.DecodeChildren(encodable);

            IEncodable[] values = new IEncodable[info.Length]; int j = 0;

            for (int i = 0; i < info.Length; i++)
            {
                if (j < children.Count && info[i].IsValidTag(children[j].Tag))
                {
                    values[i] = info[i].Decode(children[j++], false);
                }
                else if (!info[i].IsOptional) throw new InvalidDataException();
            }
            if (j != children.Count) throw new InvalidDataException();

            return values;
        }
        // Fields of a SET in any order
        internal static IEncodable[] DecodeSet(Item[] info, IEncodable encodable)
        {
            IEncodable[] values = new IEncodable[info.Length];

            foreach (IEncodable child in Encodable.DecodeChildren(encodable))
            {
                int i = 0; for (; i < info.Length; i++)
                {
                    if (values[i] == null && info[i].IsValidTag(child.Tag)) break;
                }
                if (i == info.Length) throw new InvalidDataException();

                values[i] = info[i].Decode(child, false);
            }
            for (int i = 0; i < info.Length; i++)
            {
                if (values[i] == null && !info[i].IsOptional) throw new InvalidDataException();
            }
            return values;
        }
        // Field values given by the caller
        internal static IEncodable[] Prepare(Item[] info, IEncodable[] values)
        {
            if (values.Length > info.Length) throw new ArgumentException();

            IEncodable[] result = new IEncodable[info.Length];

            for (int i = 0; i < values.Length; i++) result[i] = info[i].Prepare(values[i]);

            return result;
        }
        // Elements of a SEQUENCE OF or SET OF
        internal static IEncodable[] DecodeElements(IObjectFactory factory, IEncodable encodable)
        {
            List<IEncodable> children = Encodable.DecodeChildren(encodable);

            IEncodable[] values = new IEncodable[children.Count];

            for (int i = 0; i < values.Length; i++)
            {
                if (!factory.IsValidTag(children[i].Tag)) throw new InvalidDataException();

                values[i] = factory.Decode(children[i]);
            }
            return values;
        }
    }
}
