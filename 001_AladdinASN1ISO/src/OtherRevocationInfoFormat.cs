/*
 * Represents an ASN.1 sequence that pairs an object identifier naming a revocation-information
 * format with a value in that format. One constructor decodes an existing encodable against the
 * static item table, and the other assembles the two elements from an identifier string and a
 * value.
 */
using Aladdin;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS9;

namespace Aladdin.ASN1.ISO
{
    public class OtherRevocationInfoFormat : Sequence
    {
        // constructor
        public OtherRevocationInfoFormat(IEncodable encodable) : base(encodable, info) {}

        // constructor
        public OtherRevocationInfoFormat(string otherRevInfoFormat, IEncodable otherRevInfo) : 
            base(info, new IEncodable[] { new ObjectIdentifier(otherRevInfoFormat), otherRevInfo }) {}

        // properties
        public ObjectIdentifier OtherRevInfoFormat { get { return (ObjectIdentifier)this[0]; } }
        /// <summary>
        /// Index 1 matches the second table entry, so reordering the table would break both
        /// getters.
        /// </summary>
        public IEncodable OtherRevInfo { get { return this[1]; } }

        // fields
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit), // otherRevInfoFormat
            new Item(ImplicitCreator.Factory,                   TypeUse.Implicit)  // otherRevInfo
        };
    }
}
