namespace Aladdin.ASN1.ISO.PKCS.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    // SafeBag ::= SEQUENCE {
    //      bagId          BAG-TYPE.&id ({PKCS12BagSet}),
    //      bagValue       [0] EXPLICIT BAG-TYPE.&Type({PKCS12BagSet}{@bagId}),
    //      bagAttributes  SET OF PKCS12Attribute OPTIONAL }   // RFC 7292 (4.2)

    public class SafeBag : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required),
            new Item(ImplicitCreator.Factory,                   TypeUse.Explicit, Tag.Context(0)),
            new Item(ObjectCreator<Attributes      >.Factory(), TypeUse.Optional)
        };
        // конструкторы
        public SafeBag(IEncodable encodable) : base(encodable, info) {}
        public SafeBag(string bagId, IEncodable bagValue, Attributes bagAttributes)
            : base(info, new IEncodable[] { new ObjectIdentifier(bagId), bagValue, bagAttributes }) {}

        // тип элемента
        public ObjectIdentifier BagId         { get { return (ObjectIdentifier)this[0]; } }
        // значение элемента (тип зависит от BagId)
        public IEncodable       BagValue      { get { return                   this[1]; } }
        // атрибуты элемента (может быть null)
        public Attributes       BagAttributes { get { return (Attributes      )this[2]; } }
    }
}
