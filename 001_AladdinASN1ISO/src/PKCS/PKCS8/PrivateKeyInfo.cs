/*
 * Represents a PKCS #8 private key container: version, key algorithm identifier, the key as an
 * octet string, and optional attributes under [0]. It is decoded from an encoding or built from
 * values; PKI.EncodePrivateKey builds one with version 0.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS8
{
    ///////////////////////////////////////////////////////////////////////////
    // PrivateKeyInfo ::= SEQUENCE {
    //      version                   Version,
    //      privateKeyAlgorithm       PrivateKeyAlgorithmIdentifier,
    //      privateKey                PrivateKey,
    //      attributes           [0]  IMPLICIT Attributes OPTIONAL }   // RFC 5208 (5)

    public class PrivateKeyInfo : Sequence
    {
        /// <summary>
        /// The key itself is held as an OctetString. PKI.DecodePrivateKey passes it to the key
        /// factory chosen by the algorithm at position 1.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<OctetString        >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes         >.Factory(), TypeUse.Optional, Tag.Context(0))
        };
        // конструкторы
        public PrivateKeyInfo(IEncodable encodable) : base(encodable, info) {}
        public PrivateKeyInfo(Integer version, AlgorithmIdentifier privateKeyAlgorithm, 
            OctetString privateKey, Attributes attributes) : base(info, new IEncodable[] { 
                version, privateKeyAlgorithm, privateKey, attributes }) {}

        public AlgorithmIdentifier PrivateKeyAlgorithm { get { return (AlgorithmIdentifier)this[1]; } }
        public OctetString         PrivateKey          { get { return (OctetString        )this[2]; } }
        /// <summary>
        /// The attributes at position 3 are optional.
        /// </summary>
        public Attributes          Attributes          { get { return (Attributes         )this[3]; } }
    }
}
