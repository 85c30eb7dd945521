/*
 * Represents an ASN.1 sequence pairing an object identifier that names a recipient-info type with
 * a value of that type. It is either decoded from an existing encodable against the static table
 * or built from an identifier string and a value.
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
    public class OtherRecipientInfo : Sequence
    {
        // constructor
        public OtherRecipientInfo(IEncodable encodable) : base(encodable, info) {}

        // constructor
        public OtherRecipientInfo(string oriType, IEncodable oriValue) : 
            base(info, new IEncodable[] { new ObjectIdentifier(oriType), oriValue }) {}

        // properties
        public ObjectIdentifier OriType { get { return (ObjectIdentifier)this[0]; } }
        /// <summary>
        /// Index 1 follows the table's second entry, so the table order and these indices must
        /// change together.
        /// </summary>
        public IEncodable OriValue { get { return this[1]; } }

        // fields
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit), // oriType
            new Item(ImplicitCreator.Factory,                   TypeUse.Implicit)  // oriValue
        };
    }
}
