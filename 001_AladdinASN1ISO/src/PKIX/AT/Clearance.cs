/*
 * Reads a clearance as an ASN.1 sequence. A rule table is built once, with three parts: a required
 * object identifier, optional bit flags carrying a default built from the unclassified class
 * value, and optional security categories. Each instance hands that table to the base Sequence,
 * and the properties read the decoded elements by position.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.AT;

using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.ASN1.ISO.PKIX.AT
{
    // RFC 5755 section 4.4.6
    public class Clearance : Sequence
    {
        // defaults
        static readonly BitFlags         unclassified = new BitFlags(Aladdin.ASN1.ISO.PKIX.AT.ClassList.unclassified);
        
        // encoding rules
        static readonly Item[] info;

        /// <summary>
        /// The order of the items fixes the positions that the properties index, so reordering them
        /// breaks those properties.
        /// </summary>
        static Clearance()
        {
            // iniitialize
            Item[] items = {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Norm, Tag.Any),
                new Item(ObjectCreator<BitFlags        >.Factory(), TypeUse.Optional, Tag.Any, unclassified),
                new Item(ObjectCreator<SecurityCategories>.Factory(), TypeUse.Optional, Tag.Any)
            };

            // set rules
            info = items;
         }

        /// <summary>
        /// The static constructor runs before any instance is created, so info is always set when
        /// it is passed to the base.
        /// </summary>
        public Clearance(IEncodable encodable) : base(encodable, info) {}

        // encoded fields
        public ObjectIdentifier     PolicyId          { get { return (ObjectIdentifier    )this[0]; } }
        public BitFlags             ClassList         { get { return (BitFlags            )this[1]; } }
        public SecurityCategories   SecurityCategories{ get { return (SecurityCategories)     this[2]; } }
    }
}
