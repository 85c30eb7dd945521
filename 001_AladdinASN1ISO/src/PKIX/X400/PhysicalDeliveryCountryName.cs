namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // PhysicalDeliveryCountryName ::= CHOICE {
    //      x121-dcc-code         NumericString (SIZE (ub-country-name-numeric-length)),
    //      iso-3166-alpha2-code  PrintableString (SIZE (ub-country-name-alpha-length)) }

    public class PhysicalDeliveryCountryName : Choice
    {
        // конструктор
        public PhysicalDeliveryCountryName() : base(info) {}

        // описание альтернатив
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<NumericString  >.Factory(3, 3), TypeUse.Required),
            new Item(ObjectCreator<PrintableString>.Factory(2, 2), TypeUse.Required)
        };
    }
}
