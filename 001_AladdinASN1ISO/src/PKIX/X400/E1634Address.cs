namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // e163-4-address SEQUENCE {
    //      number      [0] IMPLICIT NumericString (SIZE (1..ub-e163-4-number-length)),
    //      sub-address [1] IMPLICIT NumericString (SIZE (1..ub-e163-4-sub-address-length)) OPTIONAL }

    public class E1634Address : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<NumericString>.Factory(1, 15), TypeUse.Required, Tag.Context(0)),
            new Item(ObjectCreator<NumericString>.Factory(1, 40), TypeUse.Optional, Tag.Context(1))
        };
        // конструктор
        public E1634Address(IEncodable encodable) : base(encodable, info) {}
    }
}
