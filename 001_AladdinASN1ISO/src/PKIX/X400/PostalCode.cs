namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // PostalCode ::= CHOICE {
    //      numeric-code   NumericString (SIZE (1..ub-postal-code-length)),
    //      printable-code PrintableString (SIZE (1..ub-postal-code-length)) }

    public class PostalCode : Choice
    {
        // конструктор
        public PostalCode() : base(info) {}

        // описание альтернатив
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<NumericString  >.Factory(1, 16), TypeUse.Required),
            new Item(ObjectCreator<PrintableString>.Factory(1, 16), TypeUse.Required)
        };
    }
}
