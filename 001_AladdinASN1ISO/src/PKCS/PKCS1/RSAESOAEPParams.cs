/*
 * Holds RSA-OAEP parameters as three explicitly tagged algorithm identifiers, each with a static
 * default. Decoding goes through the Sequence base with the info schema. The building constructor
 * takes the hash and mask algorithms but only a raw label, which it wraps into the pSpecified
 * identifier itself; the Label property unwraps it again.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS1
{
    ///////////////////////////////////////////////////////////////////////////
    // RSAES-OAEP-params ::= SEQUENCE {
    //      hashAlgorithm      [0] HashAlgorithm     DEFAULT sha1,
    //      maskGenAlgorithm   [1] MaskGenAlgorithm  DEFAULT mgf1SHA1,
    //      pSourceAlgorithm   [2] PSourceAlgorithm  DEFAULT pSpecifiedEmpty
    // }                                                       // RFC 8017 (A.2.1)
    // The label is the OCTET STRING parameter of id-pSpecified.

    public class RSAESOAEPParams : Sequence
    {
        // значения по умолчанию
        private static readonly AlgorithmIdentifier sha1 = 
            new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance);
        /// <summary>
        /// The MGF1 default carries the sha1 identifier above as its parameter. It works only
        /// because static field initialisers run in textual order, so sha1 must stay declared
        /// first.
        /// </summary>
        private static readonly AlgorithmIdentifier mgf1SHA1 = 
            new AlgorithmIdentifier("1.2.840.113549.1.1.8", sha1);
        private static readonly AlgorithmIdentifier pSpecifiedEmpty = 
            new AlgorithmIdentifier("1.2.840.113549.1.1.9", new OctetString(new byte[0]));

        /// <summary>
        /// Context tags [0] to [2] wrap each field explicitly, and the last argument of each entry
        /// is that field's default value. Positions 0 to 2 are the indexes the properties read.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(0), sha1),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(1), mgf1SHA1),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(2), pSpecifiedEmpty)
        };
        // конструкторы
        public RSAESOAEPParams(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// The label is wrapped under the same pSpecified identifier as the default, so the caller
        /// never builds that identifier.
        /// </summary>
        public RSAESOAEPParams(AlgorithmIdentifier hashAlgorithm, 
            AlgorithmIdentifier maskGenAlgorithm, OctetString label) 
            : base(info, new IEncodable[] { hashAlgorithm, maskGenAlgorithm, 
                new AlgorithmIdentifier("1.2.840.113549.1.1.9", label) }) {}

        public AlgorithmIdentifier HashAlgorithm    { get { return (AlgorithmIdentifier)this[0]; } }
        public AlgorithmIdentifier MaskGenAlgorithm { get { return (AlgorithmIdentifier)this[1]; } }
        // метка (параметр id-pSpecified)
        public OctetString Label 
        { 
            // Reads the third identifier's parameters and rewraps them as an OctetString,
            // reversing the wrapping done by the building constructor.
            get { return new OctetString(((AlgorithmIdentifier)this[2]).Parameters); } 
        }
    }
}
