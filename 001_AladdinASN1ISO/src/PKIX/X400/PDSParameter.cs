/*
 * Decodes a SET holding an optional printable string and an optional teletex string.
 */
namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // PDSParameter ::= SET {
    //      printable-string PrintableString (SIZE(1..ub-pds-parameter-length)) OPTIONAL,
    //      teletex-string   TeletexString (SIZE(1..ub-pds-parameter-length)) OPTIONAL }

    public class PDSParameter : Set
    {
        /// <summary>
        /// Both entries are optional, and the arguments 1 and 30 passed to each factory supply the
        /// SIZE range given in the schema.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<PrintableString>.Factory(1, 30), TypeUse.Optional),
            new Item(ObjectCreator<TeletexString  >.Factory(1, 30), TypeUse.Optional)
        };
        // конструктор
        public PDSParameter(IEncodable encodable) : base(encodable, info) {}
    }
}
