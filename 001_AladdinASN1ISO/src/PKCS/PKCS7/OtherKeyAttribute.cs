/*
 * Represents an ASN.1 sequence pairing a key-attribute object identifier with an attribute value,
 * either decoded from an existing encodable or built from an identifier string and a value. The
 * getters read elements by the positions the static table declares.
 */
using Aladdin;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS9;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class OtherKeyAttribute : Sequence
    {
        // constructor
        public OtherKeyAttribute(IEncodable encodable) : base(encodable, info) {}

        // constructor
        public OtherKeyAttribute(string keyAttrId, IEncodable keyAttr) : 
            base(info, new IEncodable[] { new ObjectIdentifier(keyAttrId), keyAttr }) {}

        // properties
        public ObjectIdentifier KeyAttrId { get { return (ObjectIdentifier)this[0]; } }
        /// <summary>
        /// Unlike the identifier, this element is marked optional in the table below.
        /// </summary>
        public IEncodable KeyAttr { get { return this[1]; } }

        // fields
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit), // keyAttrId
            new Item(ImplicitCreator.Factory,                   TypeUse.Optional)  // keyAttr
        };
    }
}
