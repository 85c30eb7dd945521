/*
 * Describes an ASN.1 SEQUENCE holding an optional SigningKeyInput under context tag 0, then an
 * algorithm identifier and a bit string signature. The constructor matches an encoded value
 * against the static table, and the three properties read its elements by their positions in that
 * table.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    public class SigningKey : Sequence
    {
        static SigningKey()
        {
            // The order of this table fixes the indexes 0, 1 and 2 that the properties below read.
            info = new Item[] {
                
                new Item(
                    ObjectCreator<SigningKeyInput>.Factory(),
                    TypeUse.Optional, Tag.Context(0)
                    ),

                new Item(
                    ObjectCreator<AlgorithmIdentifier>.Factory(),
                    TypeUse.Normal
                    ),

                new Item(
                    ObjectCreator<BitString>.Factory(),
                    TypeUse.Normal
                    ),
                };
        }

        public SigningKey(IEncodable encodable)
            : base(encodable, info)
        {
        }

        public SigningKeyInput SigningKeyInput
        {
            get { return (SigningKeyInput)this[0]; }
        }

        public AlgorithmIdentifier AlgorithmIdentifier
        {
            get { return (AlgorithmIdentifier)this[1]; }
        }

        public BitString Signature
        {
            get { return (BitString)this[2]; }
        }

        static readonly Item[] info;
    }
}
