/*
 * Models the Dss-Parms ASN.1 sequence of three required integers p, q and g. One constructor
 * decodes an existing encoding against the item table, and the other builds the sequence from
 * three values. The properties read the items back by position.
 */
namespace Aladdin.ASN1.ANSI.X957
{
    ///////////////////////////////////////////////////////////////////////////
    // Dss-Parms ::= SEQUENCE {
    //      p   INTEGER,
    //      q   INTEGER,
    //      g   INTEGER
    // }
    public class DssParms : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required)};

        public DssParms(IEncodable encodable) : base(encodable, info) {}

        public DssParms(Integer p, Integer q, Integer g) : base(info, p, q, g) {}

        public Integer P { get { return (Integer)this[0]; } }
        public Integer Q { get { return (Integer)this[1]; } }
        public Integer G { get { return (Integer)this[2]; } }
    }
}
