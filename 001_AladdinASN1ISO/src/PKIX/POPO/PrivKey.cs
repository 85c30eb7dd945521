/*
 * Describes an ASN.1 CHOICE whose five alternatives are told apart only by context tags 0 through
 * 4: a bit string, an integer, a second bit string, a PKMACValue and enveloped data. The static
 * constructor builds the table once, and every instance hands that same table to the base class.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    public class PrivKey : Choice
    {
        static PrivKey()
        {
            // Alternatives 0 and 2 both hold a BitString, so only their context tag tells them
            // apart.
            info = new Item[] {

                new Item(
                    ObjectCreator<BitString>.Factory(),
                    TypeUse.Normal, Tag.Context(0)
                    ),

                new Item(
                    ObjectCreator<Integer>.Factory(),
                    TypeUse.Normal, Tag.Context(1)
                    ),

                new Item(
                    ObjectCreator<BitString>.Factory(),
                    TypeUse.Normal, Tag.Context(2)
                    ),

                new Item(
                    ObjectCreator<PKMACValue>.Factory(),
                    TypeUse.Normal, Tag.Context(3)
                    ),

                new Item(
                    ObjectCreator<PKCS.PKCS7.EnvelopedData>.Factory(),
                    TypeUse.Normal, Tag.Context(4)
                    ),
                };
        }

        /// <summary>
        /// Takes no encoded input and passes the shared static table to the base class.
        /// </summary>
        public PrivKey()
            : base(info)
        {
        }

        static readonly Item[] info;
    }
}
