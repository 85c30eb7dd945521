namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // Certificate ::= SEQUENCE {
    //      tbsCertificate       TBSCertificate,
    //      signatureAlgorithm   AlgorithmIdentifier,
    //      signature            BIT STRING }                  // RFC 5280 (4.1)

    public class Certificate : Sequence
    {
        // Item order fixes the indices the properties read.
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<TBSCertificate     >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString          >.Factory(), TypeUse.Required)
        };
        // конструктор
        public Certificate(IEncodable encodable) : base(encodable, info) {}

        // подписываемая часть сертификата
        public TBSCertificate      TBSCertificate     { get { return (TBSCertificate     )this[0]; } }
        // подпись сертификата
        public BitString           Signature          { get { return (BitString          )this[2]; } }
    }
}
