namespace Aladdin.ASN1.ISO
{
    ///////////////////////////////////////////////////////////////////////////
    // Attribute ::= SEQUENCE {
    //      type    ATTRIBUTE.&id({IOSet}),
    //      values  SET SIZE(1..MAX) OF ATTRIBUTE.&Type({IOSet}{@type}) }

    public class Attribute : Sequence
    {
        // Item order fixes the indices that Type (0) and Values (1) read.
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required),
            new Item(ImplicitCreator.Factory,                   TypeUse.Required)
        };
        // конструкторы
        public Attribute(IEncodable encodable) : base(encodable, info) {}
        public Attribute(string type, IEncodable values)
            : base(info, new IEncodable[] { new ObjectIdentifier(type), values }) {}

        // тип атрибута
        public ObjectIdentifier Type   { get { return (ObjectIdentifier)this[0]; } }
        // значения атрибута (SET OF, тип зависит от Type)
        public IEncodable       Values { get { return this[1]; } }
    }
}
