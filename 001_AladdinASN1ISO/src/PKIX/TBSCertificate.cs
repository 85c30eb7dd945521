namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // TBSCertificate ::= SEQUENCE {
    //      version         [0]  EXPLICIT Version DEFAULT v1,
    //      serialNumber         CertificateSerialNumber,
    //      signature            AlgorithmIdentifier,
    //      issuer               Name,
    //      validity             Validity,
    //      subject              Name,
    //      subjectPublicKeyInfo SubjectPublicKeyInfo,
    //      issuerUniqueID  [1]  IMPLICIT UniqueIdentifier OPTIONAL,
    //      subjectUniqueID [2]  IMPLICIT UniqueIdentifier OPTIONAL,
    //      extensions      [3]  EXPLICIT Extensions OPTIONAL }  // RFC 5280 (4.1)

    public class TBSCertificate : Sequence
    {
        // Item order fixes the indices the properties read. A v1 certificate leaves out
        // the version, which then reads as null.
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer             >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(0)),
            new Item(ObjectCreator<Integer             >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier >.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<Name                >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Validity            >.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<Name                >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<SubjectPublicKeyInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString           >.Factory(), TypeUse.Optional, Tag.Context(1)),
            new Item(ObjectCreator<BitString           >.Factory(), TypeUse.Optional, Tag.Context(2)),
            new Item(ObjectCreator<Extensions          >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(3))
        };
        // конструктор
        public TBSCertificate(IEncodable encodable) : base(encodable, info) {}

        // серийный номер
        public Integer              SerialNumber         { get { return (Integer             )this[1]; } }
        // издатель (Name)
        public IEncodable           Issuer               { get { return                       this[3]; } }
        // субъект (Name)
        public IEncodable           Subject              { get { return                       this[5]; } }
        // открытый ключ
        public SubjectPublicKeyInfo SubjectPublicKeyInfo { get { return (SubjectPublicKeyInfo)this[6]; } }
        // расширения (может быть null)
        public Extensions           Extensions           { get { return (Extensions          )this[9]; } }
    }
}
