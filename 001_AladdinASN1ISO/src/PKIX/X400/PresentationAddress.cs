namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // PresentationAddress ::= SEQUENCE {
    //      pSelector     [0] EXPLICIT OCTET STRING OPTIONAL,
    //      sSelector     [1] EXPLICIT OCTET STRING OPTIONAL,
    //      tSelector     [2] EXPLICIT OCTET STRING OPTIONAL,
    //      nAddresses    [3] EXPLICIT SET SIZE (1..MAX) OF OCTET STRING }   // RFC 5280 (A.1)

    public class PresentationAddress : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<OctetString     >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(0)),
            new Item(ObjectCreator<OctetString     >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(1)),
            new Item(ObjectCreator<OctetString     >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(2)),
            new Item(ObjectCreator<Set<OctetString>>.Factory(), TypeUse.Explicit,                   Tag.Context(3))
        };
        // конструктор
        public PresentationAddress(IEncodable encodable) : base(encodable, info) {}
    }
}
