/*
 * Pairs an object identifier with a value of any type in a two-element sequence, using context
 * tags 0 and 1.
 */
using System;

namespace Aladdin.ASN1.ISO.PKIX.AT 
{
    public class SecurityCategory : Sequence
    {
        private static readonly Item[] info;


        public SecurityCategory(IEncodable encodable) : base(encodable, info)
        {
        }

        /// <summary>
        /// The type string is wrapped in a new ObjectIdentifier, so Type returns that wrapper
        /// rather than the string.
        /// </summary>
        public SecurityCategory(string type, IEncodable value) 
            : base(info, new IEncodable[] { new ObjectIdentifier(type), value })
        {
        }

        // Properties
        public ObjectIdentifier Type
        {
            get { return (ObjectIdentifier)this[0]; }
        }

        public IEncodable Value
        {
            get { return this[1]; }
        }

        static SecurityCategory()
        {
            // The value slot uses a generic creator with explicit tagging, so Value comes back as
            // a plain IEncodable that callers cast themselves.
            info = new Item[] {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit, Tag.Context(0)), // type
                new Item(ImplicitCreator.Factory, TypeUse.Explicit, Tag.Context(1))                   // value
            };
        }
    }
}
