/*
 * Decodes a CMS SignerInfo with seven schema positions: version, signer identifier, digest
 * algorithm, optional signed attributes [0], signature algorithm, signature octets, and optional
 * unsigned attributes [1]. The signer identifier is built by a choice creator, so its concrete
 * form depends on the input.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    ///////////////////////////////////////////////////////////////////////////
    // SignerInfo ::= SEQUENCE {
    //      version                 CMSVersion,
    //      sid                     SignerIdentifier,
    //      digestAlgorithm         DigestAlgorithmIdentifier,
    //      signedAttrs        [0]  IMPLICIT SignedAttributes OPTIONAL,
    //      signatureAlgorithm      SignatureAlgorithmIdentifier,
    //      signature               SignatureValue,
    //      unsignedAttrs      [1]  IMPLICIT UnsignedAttributes OPTIONAL }   // RFC 5652 (5.3)

    public class SignerInfo : Sequence
    {
        /// <summary>
        /// Two AlgorithmIdentifier entries appear and are told apart only by position. The first is
        /// the digest algorithm and the second the signature algorithm, with the optional [0] set
        /// between them.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Required),
            new Item(ChoiceCreator<SignerIdentifier   >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes         >.Factory(), TypeUse.Optional, Tag.Context(0)),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<OctetString        >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes         >.Factory(), TypeUse.Optional, Tag.Context(1))
        };
        // конструктор
        public SignerInfo(IEncodable encodable) : base(encodable, info) {}

        // идентификатор подписавшего (IssuerSerialNumber или [0] OCTET STRING)
        public IEncodable          Sid                { get { return                      this[1]; } }
        public AlgorithmIdentifier DigestAlgorithm    { get { return (AlgorithmIdentifier)this[2]; } }
        /// <summary>
        /// Signed attributes sit at position 3 and unsigned ones at 6. Both are optional and may be
        /// absent.
        /// </summary>
        public Attributes          SignedAttrs        { get { return (Attributes         )this[3]; } }
        /// <summary>
        /// The signature value at position 5 has no property and is read as this[5].
        /// </summary>
        public AlgorithmIdentifier SignatureAlgorithm { get { return (AlgorithmIdentifier)this[4]; } }
        public Attributes          UnsignedAttrs      { get { return (Attributes         )this[6]; } }
    }
}
