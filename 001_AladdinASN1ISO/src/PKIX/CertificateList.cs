/*
 * Decodes an X.509 CRL. The outer CertificateList holds the to-be-signed TBSCertList, the
 * signature algorithm and the signature bits, and exposes the inner list. TBSCertList lays out its
 * seven fields by position, and callers reach the revoked entries through
 * TBSCertList.RevokedCertificates.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // CertificateList ::= SEQUENCE {
    //      tbsCertList          TBSCertList,
    //      signatureAlgorithm   AlgorithmIdentifier,
    //      signatureValue       BIT STRING }                  // RFC 5280 (5.1)

    public class CertificateList : Sequence
    {
        /// <summary>
        /// The first element is created with TBSCertList's factory, so the property below can cast
        /// this[0] directly.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<TBSCertList        >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString          >.Factory(), TypeUse.Required)
        };
        // конструктор
        public CertificateList(IEncodable encodable) : base(encodable, info) {}

        // подписываемая часть списка
        public TBSCertList TBSCertList { get { return (TBSCertList)this[0]; } }
    }

    ///////////////////////////////////////////////////////////////////////////
    // TBSCertList ::= SEQUENCE {
    //      version              Version OPTIONAL,
    //      signature            AlgorithmIdentifier,
    //      issuer               Name,
    //      thisUpdate           Time,
    //      nextUpdate           Time OPTIONAL,
    //      revokedCertificates  RevokedCertificates OPTIONAL,
    //      crlExtensions   [0]  EXPLICIT Extensions OPTIONAL }  // RFC 5280 (5.1)

    public class TBSCertList : Sequence
    {
        /// <summary>
        /// The version at position 0 is optional and an untagged Integer, so it is recognised by
        /// its type ahead of the algorithm identifier. nextUpdate and revokedCertificates are also
        /// optional, and crlExtensions is wrapped explicitly in [0]. RevokedCertificates is always
        /// read from position 5, whichever earlier optional fields are present.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<Name               >.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<Time               >.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<Time               >.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<RevokedCertificates>.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<Extensions         >.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(0))
        };
        // конструктор
        public TBSCertList(IEncodable encodable) : base(encodable, info) {}

        // отозванные сертификаты (может быть null)
        public RevokedCertificates RevokedCertificates { get { return (RevokedCertificates)this[5]; } }
    }
}
