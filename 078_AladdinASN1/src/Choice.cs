using System;
using System.IO;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // CHOICE. It is the factory of its alternatives: decoding gives the
    // alternative that the tag selects.

    public abstract class Choice : IObjectFactory
    {
        // Alternative (the same as Aladdin.ASN1.Item)
        public class Item : Aladdin.ASN1.Item
        {
            public Item(IObjectFactory factory) : base(factory) {}
            public Item(IObjectFactory factory, TypeUse use) : base(factory, use) {}
            public Item(IObjectFactory factory, TypeUse use, Tag tag) : base(factory, use, tag) {}

            public Item(Func<IObjectFactory> factory, TypeUse use) : base(factory, use) {}
            public Item(Func<IObjectFactory> factory, TypeUse use, Tag tag) : base(factory, use, tag) {}
        }
        private readonly Aladdin.ASN1.Item[] info;

        // Constructor
        protected Choice(Aladdin.ASN1.Item[] info) { this.info = info; }

        // Whether an alternative has the tag
        public bool IsValidTag(Tag tag)
        {
            foreach (Aladdin.ASN1.Item item in info) if (item.IsValidTag(tag)) return true; return false;
        }
        // Decode the alternative
        public IEncodable Decode(IEncodable encodable)
        {
            foreach (Aladdin.ASN1.Item item in info)
            {
                if (item.IsValidTag(encodable.Tag)) return item.Decode(encodable, true);
            }
            throw new InvalidDataException();
        }
    }
}
