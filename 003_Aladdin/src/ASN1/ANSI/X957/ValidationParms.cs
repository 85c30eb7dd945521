/*
 * Wraps an ASN.1 sequence of a bit-string seed and an integer counter, built from an encoded value
 * or from the two parts, with typed properties that read each field by its position.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ANSI.X957
{
    ///////////////////////////////////////////////////////////////////////////
    // ValidationParms ::= SEQUENCE {
    //      seed            PrimeSeed,
    //      pgenCounter     Integer
    // }

    ///////////////////////////////////////////////////////////////////////////
    // PrimeSeed ::= BIT STRING

    public class ValidationParms : Sequence
    {
        #region Construction

        /// <summary>
        /// The order of these entries sets the indices the properties read: the seed is item 0 and
        /// the counter is item 1.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<BitString>  .Factory(), TypeUse.Implicit),
            new Item(ObjectCreator<ASN1.Integer>.Factory(), TypeUse.Implicit)};

        public ValidationParms(IEncodable encodable) : base(encodable, info) {}
        public ValidationParms(BitString seed, Integer counter) : base(info, seed, counter) {}
        #endregion

        public BitString Seed
		{
			get { return (BitString)this[0]; }
		}
		public Integer Counter
		{
			get { return (Integer)this[1]; }
		}
	}
}
