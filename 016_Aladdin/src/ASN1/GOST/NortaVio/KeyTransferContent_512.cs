/*
 * Uses the same three-element layout as KeyTransferContent, except that the second element is
 * decoded and exposed as EncryptedKey_512 rather than EncryptedKey. The static info table fixes
 * element order, factories and tags for both the decoding constructor and the one that assembles
 * from parts. The properties cast the elements back by position.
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
    // KeyTransferContent_512 ASN.1 structure
    ///////////////////////////////////////////////////////////////
    //	KeyTransferContent_512 ::= SEQUENCE {
    //		seanceVector 		        OCTET STRING,   
    //		encryptedPrivateKey	        EncryptedKey_512,
    //     [0] privateKeyParameters     PrivateKeyParameters,  OPTIONAL
    //}
    // PrivateKeyParameters ::= SEQUENCE {
    //       privateKeyAlgorithm   PrivateKeyAlgorithmIdentifier,  
    //       privateKeyInfo       PrivateKeyInfo,  
    //
    ///////////////////////////////////////////////////////////////
    public class KeyTransferContent_512 : Sequence
    {
        // объекты 
        private static readonly Item[] info = new Item[] 
        {
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<EncryptedKey_512>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<PrivateKeyParameters>.Factory(), TypeUse.Optional, Tag.Context(0))
        };

        // constructors
        public KeyTransferContent_512(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// Argument order must match the info table: the octet string, then the EncryptedKey_512,
        /// then the optional context 0 element.
        /// </summary>
        public KeyTransferContent_512(OctetString          seanceVector,
                                       EncryptedKey_512      encryptedPrivateKey,
                                       PrivateKeyParameters  privateKeyParameters) 
                : base(info, new IEncodable[] { seanceVector, encryptedPrivateKey, privateKeyParameters })
            {}

        // fields
        public OctetString          SeanceVector          { get { return (OctetString)this[0];       } }
        /// <summary>
        /// The cast to EncryptedKey_512 matches the factory at index 1 of the info table, so
        /// changing one requires changing the other.
        /// </summary>
        public EncryptedKey_512     EncryptedPrivateKey   { get { return (EncryptedKey_512)this[1];  } }
        /// <summary>
        /// Position 2 is the Optional element with context tag 0.
        /// </summary>
        public PrivateKeyParameters PrivateKeyParameters  { get { return (PrivateKeyParameters)this[2]; } }
    }
}
