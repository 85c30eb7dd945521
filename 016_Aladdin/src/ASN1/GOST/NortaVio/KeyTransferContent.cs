/*
 * Models a three-element ASN.1 sequence holding an octet string, an EncryptedKey and an optional
 * PrivateKeyParameters element tagged context 0. Both constructors hand the same static info table
 * to the Sequence base: one decodes from an encodable and the other assembles from parts. The
 * properties read the elements back by position.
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
    // KeyTransferContent ASN.1 structure
    ///////////////////////////////////////////////////////////////
    //	KeyTransferContent ::= SEQUENCE {
    //		seanceVector 		OCTET STRING,   
    //		encryptedPrivateKey	EncryptedKey,
    //     [0] privateKeyParameters PrivateKeyParameters      OPTIONAL,
    //}
    // PrivateKeyParameters ::= SEQUENCE {
    //       privateKeyAlgorithm   PrivateKeyAlgorithmIdentifier,  
    //       privateKeyInfo       PrivateKeyInfo,  
    //
    ///////////////////////////////////////////////////////////////
    public class KeyTransferContent : Sequence
    {
        // объекты 
        private static readonly Item[] info = new Item[] 
        {
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<EncryptedKey>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<PrivateKeyParameters>.Factory(), TypeUse.Optional, Tag.Context(0))
        };

        // constructors
        public KeyTransferContent(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// Parts are passed in the same order as the info table, and the third is declared Optional
        /// in that table.
        /// </summary>
        public KeyTransferContent(OctetString      seanceVector,
                                   EncryptedKey      encryptedPrivateKey,
                                   PrivateKeyParameters privateKeyParameters) 
                : base(info, new IEncodable[] { seanceVector, encryptedPrivateKey, privateKeyParameters })
            {}

        // fields
        public OctetString      SeanceVector          { get { return (OctetString)this[0];       } }
        public EncryptedKey     EncryptedPrivateKey   { get { return (EncryptedKey)this[1];      } }
        /// <summary>
        /// Reads position 2, which the info table declares Optional with context tag 0.
        /// </summary>
        public PrivateKeyParameters PrivateKeyParameters  { get { return (PrivateKeyParameters)this[2]; } }
    }
}
