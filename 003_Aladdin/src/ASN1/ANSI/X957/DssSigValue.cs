/*
 * Models the Dss-Sig-Value ASN.1 sequence holding the two required integers r and s of a DSA
 * signature. It is built either by decoding an encoding or from two values, and R and S read
 * positions 0 and 1.
 */
namespace Aladdin.ASN1.ANSI.X957
{
    ///////////////////////////////////////////////////////////////////////////
    // Dss-Sig-Value ::= SEQUENCE {
    //      r   INTEGER,
    //      s   INTEGER
    // }
    public class DssSigValue : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required)};

        public DssSigValue(IEncodable encodable) : base(encodable, info) {}

        public DssSigValue(Integer r, Integer s) : base(info, r, s) {}

        public Integer R { get { return (Integer)this[0]; } }
        public Integer S { get { return (Integer)this[1]; } }
    }
}
