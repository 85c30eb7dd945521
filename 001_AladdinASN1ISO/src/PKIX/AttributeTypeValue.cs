using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    /// <summary>
    /// Contains the type and value of an attribute.</summary>
    ///
    /// <remarks>
    /// See <a href="http://tools.ietf.org/html/rfc5280">RFC 5280</a> for
    /// more information.</remarks>

    [DebugAspect]

    public class AttributeTypeValue : Sequence
    {
        // Public constructor

        public AttributeTypeValue(IEncodable encodable) : base(encodable, info)
        {
        }

        /// <summary>
        /// Wraps the type string in an ObjectIdentifier and puts it first, so the element order
        /// matches the info table: type at index 0, value at index 1.
        /// </summary>
        public AttributeTypeValue(string type, IEncodable value)
            : base(info, new IEncodable[] { new ObjectIdentifier(type), value })
        {
        }

        // Public property

        public ObjectIdentifier Type
        {
            get { return (ObjectIdentifier)this[0]; }
        }

        /// <summary>
        /// The value's type is not restricted by the info table, so callers get a plain IEncodable
        /// and must interpret it from Type.
        /// </summary>
        public IEncodable Value
        {
            get { return this[1]; }
        }

        // Private data

        private static readonly Item[] info = new Item[2]
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required, Tag.Any    ), 
            new Item(ImplicitCreator.Factory,                   TypeUse.Required, Tag.Any    )
        };
    }
}
