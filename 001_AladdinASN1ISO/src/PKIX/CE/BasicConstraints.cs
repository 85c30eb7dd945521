namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // BasicConstraints ::= SEQUENCE {
    //      cA                      BOOLEAN DEFAULT FALSE,
    //      pathLenConstraint       INTEGER (0..MAX) OPTIONAL }   // RFC 5280 (4.2.1.9)

    public class BasicConstraints : Sequence
    {
        // An absent cA reads as the FALSE default.
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Boolean>.Factory(), TypeUse.Default, Tag.Any, Boolean.False),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Optional)
        };
        // конструктор
        public BasicConstraints(IEncodable encodable) : base(encodable, info) {}

        // признак удостоверяющего центра
        public Boolean CA                { get { return (Boolean)this[0]; } }
        // ограничение длины цепочки (может быть null)
        public Integer PathLenConstraint { get { return (Integer)this[1]; } }
    }
}
