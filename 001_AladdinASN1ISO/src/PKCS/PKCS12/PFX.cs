namespace Aladdin.ASN1.ISO.PKCS.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    // PFX ::= SEQUENCE {
    //      version     INTEGER {v3(3)}(v3,...),
    //      authSafe    ContentInfo,
    //      macData     MacData OPTIONAL }                     // RFC 7292 (4)

    public class PFX : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer    >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<ContentInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<MacData    >.Factory(), TypeUse.Optional)
        };
        // конструкторы
        public PFX(IEncodable encodable) : base(encodable, info) {}
        public PFX(Integer version, ContentInfo authSafe, MacData macData)
            : base(info, new IEncodable[] { version, authSafe, macData }) {}

        // защищенное содержимое (data или signedData)
        public ContentInfo AuthSafe { get { return (ContentInfo)this[1]; } }
        // имитовставка (может быть null)
        public MacData     MacData  { get { return (MacData    )this[2]; } }
    }
}
