/*
 * Models a two-element ASN.1 sequence that pairs a KeyTransferContent with an octet string carried
 * alongside it. It is either decoded from an existing encodable or built from the two parts, and
 * the shared info table drives both paths.
 */
#region Using directives

using System.Linq;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST;

#endregion
namespace Aladdin.ASN1.GOST.NortaVio
{
    ///////////////////////////////////////////////////////////////
    // KeyTransfer ASN.1 structure
    ///////////////////////////////////////////////////////////////
    //	KeyTransfer ::= SEQUENCE {
    //		KeyTransferContent 	    ANY,   
    //		MACKeyTransferContent   OCTET STRING
    //	}
    ///////////////////////////////////////////////////////////////
    public class KeyTransfer : Sequence
    {
        /// <summary>
        /// Element descriptors in sequence order. Indexes 0 and 1 match the indexers the properties
        /// below read, so reordering this table changes what they return.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<KeyTransferContent>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit, Tag.Any)
        };

        // constructors
        public KeyTransfer(IEncodable encodable) : base(encodable, info) {}
        public KeyTransfer(KeyTransferContent keyTransferContent,
                             OctetString macKeyTransferContent)                             
            : base(info, new IEncodable[] { keyTransferContent, macKeyTransferContent }) {}

        // fields
        public KeyTransferContent KeyTransferContent { get { return (KeyTransferContent)this[0]; } }
        public OctetString MacKeyTransferContent { get { return (OctetString)this[1]; } }
    }
}
